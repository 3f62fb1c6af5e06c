using UnityEngine;

/// <summary>
/// An object handed out by a pool; it remembers the prefab it was made from.
/// </summary>
public interface IPoolObject
{
    GameObject Prefab { get; set; }

    void Init();
}
