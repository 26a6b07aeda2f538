using UnityEngine;

/// <summary>
/// The level being played and the list of all levels, handed from the level select to the level
/// scenes. The object stays for the whole run.
/// </summary>
public class LevelData : PersistentSingleton<LevelData>
{
    public int world;
    public int level;
    public Levels levels;
}
