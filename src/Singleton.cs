using UnityEngine;

/// <summary>
/// Base for the scene's managers: Instance finds the scene's one T on first use and keeps it, and
/// finds it again once a scene load has destroyed it.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
            }

            return _instance;
        }
    }
}
