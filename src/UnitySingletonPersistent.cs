using UnityEngine;

/// <summary>
/// Singleton that survives scene loads: the first instance is kept with DontDestroyOnLoad and any
/// later duplicate (for example from reloading the first scene) destroys itself.
/// </summary>
public abstract class UnitySingletonPersistent<T> : UnitySingleton<T> where T : MonoBehaviour
{
    public virtual void Awake()
    {
        if (Instance == this)
        {
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
}
