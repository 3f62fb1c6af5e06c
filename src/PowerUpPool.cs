/*
 * Pools spawned power-up objects in one list per power-up, chosen by the prefab's exact name.
 * ObjectInstantiate maps the name to its list, and returnObject reuses the first inactive object
 * in that list or instantiates a new one. An object therefore becomes available again simply by
 * being deactivated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Random = System.Random;

public class PowerUpPool : MonoBehaviour
{
    public List<GameObject> bomberRang_kancha;
    public List<GameObject> jumping_kancha;
    public List<GameObject> metal_kancha;
    public List<GameObject> bouncy_kancha;
    public List<GameObject> magic_kancha;
    public List<GameObject> speedy_kancha;
    
    void Awake()
    {
        // The lists are rebuilt in Awake, so anything assigned in the Inspector is discarded.
        bomberRang_kancha=new List<GameObject>();
        jumping_kancha=new List<GameObject>();
        metal_kancha=new List<GameObject>();
        magic_kancha=new List<GameObject>();
        bouncy_kancha=new List<GameObject>();
        speedy_kancha=new List<GameObject>();
    }

    public GameObject ObjectInstantiate(GameObject gameObject,Vector3 initialPosition)
    {
        if (gameObject.name == "bomberrang")
        {
          return returnObject(gameObject, bomberRang_kancha, initialPosition);

        }
        
        else if (gameObject.name == "jumping")
        {
             return returnObject(gameObject, jumping_kancha, initialPosition);

        }

        else if (gameObject.name == "metal")
        {
            return returnObject(gameObject, metal_kancha, initialPosition);

        }
        else if (gameObject.name == "magic")
        {
            return returnObject(gameObject, magic_kancha, initialPosition);

        }
        
        else if (gameObject.name == "bouncy")
        {
            return returnObject(gameObject, bouncy_kancha, initialPosition);

        }
        else if (gameObject.name == "speedy")
        {
            return returnObject(gameObject, speedy_kancha, initialPosition);

        }




        // Any name outside the six above returns null, and nothing is spawned.
        return null;
    }


    private GameObject returnObject(GameObject gameObject, List<GameObject> objectList, Vector3 initialPosition)
    {
       
        // Only a new instance is placed at initialPosition; a reused object is just reactivated
        // where it was.
        GameObject curObject = objectList.Find(IsObjectFree);
        if (curObject)
        {
            curObject.SetActive(true);
        }
        else
        {
            curObject = Instantiate(gameObject,initialPosition,gameObject.transform.rotation);
            // Instantiate appends (Clone) to the name, and restoring the prefab name keeps name
            // checks such as those in ObjectInstantiate matching.
            curObject.name = gameObject.name;
            objectList.Add(curObject);
        }

        return curObject;
    }
    
    
    private bool IsObjectFree(GameObject obj)
    {
        // An object under an inactive parent also counts as free, since activeInHierarchy takes
        // the parents into account.
        return !obj.activeInHierarchy;
    }
    
}
