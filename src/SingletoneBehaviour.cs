using UnityEngine;

/// <summary>
/// Singleton for behaviours reached as SingletoneBehaviour&lt;T&gt;.Instance: the first instance
/// that wakes is kept, otherwise the one found in the scene.
/// </summary>
public abstract class SingletoneBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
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

    protected virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
    }
}
