using UnityEngine;

/// <summary>
/// Singleton for behaviours reached as SingletoneBehaviour&lt;T&gt;.Instance: the one found in
/// the scene, kept while it lives.
/// </summary>
public abstract class SingletoneBehaviour<T> : UnitySingleton<T> where T : MonoBehaviour
{
}
