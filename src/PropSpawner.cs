using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Places the level's props on free cells through the prop pool; dicOfPropsYPos keeps the height
/// of each kind of prop, by tag, so a prop that leaves the board is put back at it.
/// </summary>
public class PropSpawner : MonoBehaviour
{
    public PropPool proppool;
    public kanchaySpawner kanchaySpawner;
    public GameObject[] props;
    public Dictionary<string, float> dicOfPropsYPos = new Dictionary<string, float>();

    public void spawnProps(int count)
    {
        for (int i = 0; i < count; i++)
        {
            GameObject prefab = props[Random.Range(0, props.Length)];
            float y = prefab.transform.position.y;
            dicOfPropsYPos[prefab.tag] = y;
            GameObject cell = kanchaySpawner.TakeRandomCell();
            cell.GetComponent<Cell>().isAlwaysFill = true;
            GameObject prop = proppool.ObjectInstantiate(prefab, cell.transform.localPosition);
            kanchaySpawner.Place(prop, cell, y);
        }
    }
}
