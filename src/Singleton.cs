/*
 * Lazily finds or creates the one component of type T, under a lock. If several are found, the
 * first found is returned without creating anything. The quit flag is static and shared by every
 * instance of T, and any instance's OnDestroy sets it for good.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
	where T : MonoBehaviour
{
    #region Singleton

    private static T _instance;

    private static object _lock = new object();

    private static bool applicationIsQuitting = false;

    public static T Instance
    {
        get
        {
            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));
                    int instanceNum = FindObjectsOfType(typeof(T)).Length;
                    // With duplicates the lookup result is returned early, so the create branch
                    // below is never reached in that case.
                    if (instanceNum > 1)
                    {
                        return _instance;
                    }
                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();
                        singleton.name = "(singleton) " + typeof(T).ToString();
                        DontDestroyOnLoad(singleton);
                   
                    }
                }

                return _instance;
            }
        }
    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }

    public static bool IsDestroy()
    {
        return applicationIsQuitting;
    }
    #endregion
}
