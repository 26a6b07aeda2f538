using UnityEngine;

/// <summary>
/// The level being played and the list of all levels, handed from the level select to the level
/// scenes. The object stays for the whole run.
/// </summary>
public class LevelData : MonoBehaviour
{
    public static LevelData instance = null;

    public int world;
    public int level;
    public Levels levels;

    void Awake()
    {
        // Loading Title again makes a second copy, which gives way to the first.
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
