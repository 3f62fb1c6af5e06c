/*
 * Pools hole meshes in eleven lists, registered under the keys mesh01 to mesh11 in the map
 * inherited from ObjectsPool. Awake must run before any spawn so that the keys exist.
 * ObjectInstantiate then selects a list and forwards to the inherited four-argument overload, and
 * deAllocateHoles passes every list to the inherited delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class HolePool:ObjectsPool
{
    public List<GameObject> holes1;
    public List<GameObject> holes2;
    public List<GameObject> holes3;
    public List<GameObject> holes4;
    public List<GameObject> holes5;
    public List<GameObject> holes6;
    public List<GameObject> holes7;
    public List<GameObject> holes8;
    public List<GameObject> holes9;
    public List<GameObject> holes10;
    public List<GameObject> holes11;


    void Awake()
    {
        holes1 = new List<GameObject>();
        holes2 = new List<GameObject>();
        holes3 = new List<GameObject>();
        holes4 = new List<GameObject>();
        holes5 = new List<GameObject>();
        holes6 = new List<GameObject>();
        holes7 = new List<GameObject>();
        holes8 = new List<GameObject>();
        holes9 = new List<GameObject>();
        holes10 = new List<GameObject>();
        holes11 = new List<GameObject>();
        
        // Unlike the other pools, these keys are matched against the prefab's name rather than its
        // tag, so a prefab named mesh03 lands in holes3.
        listOfGameObjects.Add("mesh01",holes1);
        listOfGameObjects.Add("mesh02",holes2);
        listOfGameObjects.Add("mesh03",holes3);
        listOfGameObjects.Add("mesh04",holes4);
        listOfGameObjects.Add("mesh05",holes5);
        listOfGameObjects.Add("mesh06",holes6);
        listOfGameObjects.Add("mesh07",holes7);
        listOfGameObjects.Add("mesh08",holes8);
        listOfGameObjects.Add("mesh09",holes9);
        listOfGameObjects.Add("mesh10",holes10);
        listOfGameObjects.Add("mesh11",holes11);


    }

    public GameObject ObjectInstantiate(GameObject spawnObject, Vector3 initialPosition)
    {
        // The list is looked up by spawnObject.name, while spawnObject.tag is what gets forwarded
        // as the last argument.
        return ObjectInstantiate(spawnObject, initialPosition, findListByTag(listOfGameObjects,spawnObject.name), spawnObject.tag);

    }
    
    /// <summary>
    /// Returns the list registered under the given key; pass a name such as mesh05, not a tag.
    /// </summary>
    public List<GameObject> findListByTag(string tag)
    {
        return listOfGameObjects[tag];
    }

    public void deAllocateHoles()
    {
        delete(holes1);
        delete(holes2);
        delete(holes3);
        delete(holes4);
        delete(holes5);
        delete(holes6);
        delete(holes7);
        delete(holes8);
        delete(holes9);
        delete(holes10);
        delete(holes11);
    }
   
}
