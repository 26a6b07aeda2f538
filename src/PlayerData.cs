using UnityEngine;

/// <summary>
/// The player's progress, kept in PlayerPrefs so it outlasts the program: the best coin count of
/// each level, their total and where the map camera was left. The object stays for the whole run.
/// </summary>
public class PlayerData : PersistentSingleton<PlayerData>
{
    /// <summary>
    /// The best number of coins collected on the level, 0 when it was never finished.
    /// </summary>
    public int GetCoins(int world, int level)
    {
        return PlayerPrefs.GetInt("coins" + world + "-" + level, 0);
    }

    public int GetTotalCoinCount()
    {
        return PlayerPrefs.GetInt("totalCoins", 0);
    }

    /// <summary>
    /// Keeps the better of the saved and the new count, so a worse run loses nothing.
    /// </summary>
    public void OnLevelEnd(int world, int level, int coins)
    {
        int best = GetCoins(world, level);
        if (coins > best)
        {
            PlayerPrefs.SetInt("coins" + world + "-" + level, coins);
            PlayerPrefs.SetInt("totalCoins", GetTotalCoinCount() + coins - best);
        }
        PlayerPrefs.Save();
    }

    public float GetLastCameraX(float defaultX)
    {
        return PlayerPrefs.GetFloat("lastCameraX", defaultX);
    }

    public void updateLastCameraX(float x)
    {
        PlayerPrefs.SetFloat("lastCameraX", x);
    }
}
