using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the one object of type T in the loaded scene, looked up again
/// after a scene load has destroyed the previous one.
/// </summary>
public abstract class UnitySingleton<T> : MonoBehaviour where T : MonoBehaviour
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
}
