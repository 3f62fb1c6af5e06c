/*
 * Keeps disabled instances of prefabs under this object and hands them out on request. Start fills
 * each PoolContainer in PoolConfigs with PrePopulateNumber disabled copies. NextObject then
 * reactivates a disabled copy of the requested prefab, or instantiates and records a new one, so a
 * pool only grows. Objects go back to a pool just by being deactivated, as BackToPool does.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ObjectPoolsManager : BroadcasterAndRecieverSingleton<ObjectPoolsManager> 
{
    public List<PoolContainer> PoolConfigs = new List<PoolContainer>();

    protected override void Start()
    {
        PrePolpulate();
    }

    public void PrePolpulate()
    {
        foreach (var pool in PoolConfigs)
        {
            for (int i = 0; i < pool.PrePopulateNumber; i++)
            {
                GameObject objectToPool = Instantiate(pool.Prefab, transform.position, Quaternion.identity,transform);
                objectToPool.SetActive(false);
                pool.PoolInstances.Add(objectToPool);
            }
        }    
    }

    public GameObject NextObject(GameObject prefabRef, Vector3 pos, Quaternion rot)
    {
        // prefabRef must be the same object as some container's Prefab; otherwise poolContainer is
        // null and the next line throws.
        var poolContainer = PoolConfigs.Where(container => container.Prefab == prefabRef).FirstOrDefault();

        var notActivePoolInstance = poolContainer.PoolInstances.Where(poolInstance => !poolInstance.activeSelf).FirstOrDefault();
        // check exist and INACTIVE before creating a new instance
        if (notActivePoolInstance != null)
        {
            notActivePoolInstance.SetActive(true);
            notActivePoolInstance.transform.position = pos;
            notActivePoolInstance.transform.rotation = rot;
            return notActivePoolInstance;
        }

        GameObject tempObjectToActivate = Instantiate(poolContainer.Prefab, pos, rot, this.transform);
        poolContainer.PoolInstances.Add(tempObjectToActivate);

        return tempObjectToActivate;
    }
}
