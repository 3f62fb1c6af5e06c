/*
 * Keeps separate pools of bonus pickups, one list per bonus tag, registered in the tag-keyed map
 * inherited from ObjectsPool. Awake creates and registers the lists. ObjectInstantiate then picks
 * the list matching the spawned prefab's tag and hands the prefab, position, list and tag to the
 * inherited four-argument overload.
 */
using System.Collections.Generic;
using UnityEngine;

// this class will generate objects specific to the bonus i.e +5 , +15 , +25 , +35 , +50 ,+45
public class BonusPool:ObjectsPool
{
    public List<GameObject> Bonuses5;
    public List<GameObject> Bonuses15;
    public List<GameObject> Bonuses25;
    public List<GameObject> bonuses35;
    public List<GameObject> bonuses50;
    public List<GameObject> bonuses45;
    
    
    
    
    void Awake()
    {
        Bonuses5 = new List<GameObject>();
        Bonuses15 = new List<GameObject>();
        Bonuses25 = new List<GameObject>();
        bonuses35 = new List<GameObject>();
        bonuses50 = new List<GameObject>();
        bonuses45 = new List<GameObject>();
        
        // Keys must equal the prefabs' tags exactly, because ObjectInstantiate looks the list up
        // by spawnObject.tag.
        listOfGameObjects.Add("bonus5",Bonuses5);
       listOfGameObjects.Add("bonus15",Bonuses15);
       listOfGameObjects.Add("bonus25",Bonuses25);
       listOfGameObjects.Add("bonus35",bonuses35);
       listOfGameObjects.Add("bonus50",bonuses50);
       listOfGameObjects.Add("bonus45",bonuses45);
       
    }
    
    public  GameObject ObjectInstantiate(GameObject spawnObject,Vector3 initialPosition)
    {
          return ObjectInstantiate(spawnObject, initialPosition, findListByTag(listOfGameObjects,spawnObject.tag),spawnObject.tag);
    }

    public  List<GameObject> findListByTag(string tag)
    {
        return listOfGameObjects[tag];
    }
    

}
