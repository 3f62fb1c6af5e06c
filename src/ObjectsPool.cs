/*
 * Reuses inactive GameObjects from lists the caller supplies and instantiates new ones only when
 * none is free.
 */
using System.Collections.Generic;
using UnityEngine;

public class ObjectsPool : MonoBehaviour {
	
	List<GameObject> currentPool=new List<GameObject>();


    public Dictionary<string, List<GameObject>> listOfGameObjects= new Dictionary<string, List<GameObject>>();




	public GameObject  ObjectInstantiate(GameObject gameObject,Vector3 initialPosition,List<GameObject> pool,string tag)
	{
		// If the prefab's tag differs from tag, the method returns null and leaves the pool
		// untouched.
		if (gameObject.tag==tag) {

			currentPool=pool;
			
			return   returnObject(gameObject,currentPool,initialPosition);

		}

		return null;
      
	}



	GameObject returnObject(GameObject gameObject, List<GameObject> objectList,Vector3 initialPosition)
	{
		GameObject obj=objectList.Find(IsObjectFree);

		if (obj) {
			
			// A reused object is only reactivated; it is not moved to initialPosition, so the
			// caller must position it.
			obj.SetActive (true);

		} else {
			
			obj=Instantiate(gameObject,initialPosition,gameObject.transform.rotation);
			// Copying the prefab's name drops the "(Clone)" suffix that Unity adds.
			obj.name=gameObject.name;
			objectList.Add(obj);

		}

		return obj;
	}

	bool IsObjectFree(GameObject obj)
	{
		return !obj.activeInHierarchy;

	}

	public List<GameObject> findListByTag(Dictionary<string, List<GameObject>> dic,string tag)
	{
		// Throws KeyNotFoundException if tag is not a key.
		return dic[tag];
	}


	public void delete(List<GameObject> pool)
	{
		for (int i = 0; i < pool.Count; i++) {
			
			Destroy(pool[i]);
		}

		pool.Clear();
	
	}


}
