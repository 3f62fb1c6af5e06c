/*
 * Trigger volume that hands bombs, both kinds of matchstick and the three stones back to the
 * spawner when they enter it. Bombs free their grid cell first and pass 1 as the second setPos
 * argument; other props pass a value looked up by their tag.
 */
using UnityEngine;

public class BombResetter : MonoBehaviour {

	void OnTriggerEnter(Collider col)
    {
        if (col.tag == GameContants.bomb ||  col.tag == GameContants.matchstick || col.tag == GameContants.burnedMatchstick || col.tag == GameContants.stone1 || col.tag == GameContants.stone2 || col.tag == GameContants.stone3)
        {
            ResetPos(col.transform);
        }
    }
    void ResetPos(Transform prop)
    {
        if (prop.tag == GameContants.bomb)
        {
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.freeCell(prop.GetComponent<Bomb>().cellIndexcount);
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.setPos(prop.gameObject,1f);
        }
        else
        {
            
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.setPos(prop.gameObject, FindYPos(prop.tag));
        }
    }

    float FindYPos(string tag)
    {
        // The tag must be a key of dicOfPropsYPos, or the dictionary indexer throws
        // KeyNotFoundException.
        return UnitySingleton<GameManagerController>.Instance.PropSpawner.dicOfPropsYPos[tag];
    }
}
