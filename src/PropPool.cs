/*
 * Pools decorative props in eleven lists registered in the tag-keyed map inherited from
 * ObjectsPool. ObjectInstantiate picks the list by the prefab's tag and forwards to the inherited
 * four-argument overload, and deAllocateProps passes every list to the inherited delete.
 */
using System.Collections.Generic;
using UnityEngine;

public class PropPool:ObjectsPool
{
    public List<GameObject> matchBoxes;
    public List<GameObject> Wrappers;
    public List<GameObject> matchSticks;
    public List<GameObject> burnedMatchSticks;
    public List<GameObject> Rocks1;
    public List<GameObject> Rocks2;
    public List<GameObject> Rocks3;
    public List<GameObject> stones1;
    public List<GameObject> stones2;
    public List<GameObject> stones3;
    public List<GameObject> caps;
    
    /// <summary>
    /// Registration happens in Start rather than Awake, so an ObjectInstantiate call made before
    /// this component's Start finds none of these keys registered.
    /// </summary>
    private void Start()
    {
        matchBoxes=new List<GameObject>();
        Wrappers=new List<GameObject>();
        matchSticks=new List<GameObject>();
        burnedMatchSticks=new List<GameObject>();
        Rocks1 =new List<GameObject>();
        Rocks2 =new List<GameObject>();
        Rocks3 =new List<GameObject>();
        stones1=new List<GameObject>();
        stones2=new List<GameObject>();
        stones3=new List<GameObject>();
        caps=new List<GameObject>();

        listOfGameObjects.Add("box",matchBoxes);
        listOfGameObjects.Add("wrapper",Wrappers);
        listOfGameObjects.Add("cap",caps);
        // The names cross over: tag matchStick2 maps to matchSticks, and matchStick1 maps to
        // burnedMatchSticks.
        listOfGameObjects.Add("matchStick2",matchSticks);
        listOfGameObjects.Add("matchStick1",burnedMatchSticks);
        listOfGameObjects.Add("rock1",Rocks1);
        listOfGameObjects.Add("rock2",Rocks2);
        listOfGameObjects.Add("rock3",Rocks3);
        listOfGameObjects.Add("stone1",stones1);
        listOfGameObjects.Add("stone2",stones2);
        listOfGameObjects.Add("stone3",stones3);
        
    }


    public GameObject ObjectInstantiate(GameObject spawnObject, Vector3 initialPosition)
    {
        return ObjectInstantiate(spawnObject, initialPosition, findListByTag(listOfGameObjects,spawnObject.tag), spawnObject.tag);

    }
    
    /// <summary>
    /// Returns the list registered under the given tag; valid only after Start has run.
    /// </summary>
    public List<GameObject> findListByTag(string tag)
    {
        return listOfGameObjects[tag];
    }
    
    public void deAllocateProps()
    {
        delete(matchBoxes);
        delete(Wrappers);
        delete(matchSticks);
        delete(burnedMatchSticks);
        delete(Rocks1);
        delete(Rocks2);
        delete(Rocks3);
        delete(stones1);
        delete(stones2);
        delete(stones3);
        delete(caps);
    }
   
}
