using UnityEngine;

/// <summary>
/// Singleton that survives scene loads: the first instance is kept with DontDestroyOnLoad and any
/// later duplicate (for example from reloading the first scene) destroys itself.
/// </summary>
public abstract class UnitySingletonPersistent<T> : MonoBehaviour where T : MonoBehaviour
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

    public virtual void Awake()
    {
        if (_instance == null)
        {
            _instance = this as T;
        }
        if (_instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
