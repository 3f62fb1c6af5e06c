/*
 * Pools the kancha objects in four tag-keyed lists: player, enemy, bomb and golden. Awake
 * registers them in the inherited map, ObjectInstantiate routes a prefab to the list matching its
 * tag, and deAllocateKanchay hands each of the four lists to the inherited delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class KanchayPool:ObjectsPool
{
    public List<GameObject> playerKanchay;
    public List<GameObject> enemyKanchay;
    public List<GameObject> bombkanchay;
    public List<GameObject> Goldenkanchay;
    
    void Awake()
    {
        playerKanchay = new List<GameObject>();
        enemyKanchay = new List<GameObject>();
        bombkanchay=new List<GameObject>();
        Goldenkanchay=new List<GameObject>();
        // A prefab tagged Player goes to playerKanchay, and one tagged kancha goes to
        // enemyKanchay.
        listOfGameObjects.Add("Player",playerKanchay);
        listOfGameObjects.Add("kancha",enemyKanchay);
        listOfGameObjects.Add("bomb",bombkanchay);
        listOfGameObjects.Add("goldenkancha",Goldenkanchay);
    }

    public  GameObject ObjectInstantiate(GameObject spawnObject,Vector3 initialPosition)
    {
        return ObjectInstantiate(spawnObject, initialPosition, findListByTag(listOfGameObjects,spawnObject.tag),spawnObject.tag);
    }
    
    public  List<GameObject> findListByTag(string tag)
    {
       return listOfGameObjects[tag];
    }

    public void deAllocateKanchay()
    {
        delete(playerKanchay);
        delete(enemyKanchay);
        delete(Goldenkanchay);
        delete(bombkanchay);

    }
 
}
