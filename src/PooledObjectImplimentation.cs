/*
 * Component that meets IPoolObject with a settable Prefab reference and an empty Init.
 */
using UnityEngine;

public class PooledObjectImplimentation : MonoBehaviour, IPoolObject
{
    public GameObject Prefab { get;set; }

    public void Init()
    {

    }
}
