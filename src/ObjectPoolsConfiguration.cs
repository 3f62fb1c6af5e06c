/*
 * Editor-created asset that holds a list of PoolInfo entries, each pairing a prefab with a number
 * of instances to keep ready.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "PoolingSystem/PoolConfigurationAsset", fileName = "ObjectPoolsConfig")]
public class ObjectPoolsConfiguration : ScriptableObject
{
    public List<PoolInfo> Pools;
}

[Serializable]
public class PoolInfo
{
    public GameObject Prefab;
    public int NumberToKeepReady;
}
