/*
 * Returning an object to its pool only deactivates it; PoolContainer holds a prefab, its prefill
 * count and the instances made for it.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameObjectExtentionForPooling
{
    public static void BackToPool(this GameObject _gameObject)
    {
        _gameObject.SetActive(false);
    }
}

[System.Serializable]
public class PoolContainer
{
    public GameObject Prefab;
    public int PrePopulateNumber;
    public List<GameObject> PoolInstances = new List<GameObject>();
}
