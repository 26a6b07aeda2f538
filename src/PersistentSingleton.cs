using UnityEngine;

/// <summary>
/// A component whose first copy stays for the whole run and is reached through instance. Loading
/// Title again makes a second copy, which gives way to the first.
/// </summary>
public class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
{
    public static T instance = null;

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = (T)this;
        DontDestroyOnLoad(gameObject);
    }
}
