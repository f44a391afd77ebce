using UnityEngine;

/// <summary>
/// Base of every manager: instance is the one T in the scene, looked up on first use and again
/// once the cached one has been destroyed.
/// </summary>
public class SingletonMonobehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<T>();
            }
            return _instance;
        }
    }
}
