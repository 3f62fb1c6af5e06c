/*
 * Grid cell that tracks, through trigger callbacks, whether a tagged game piece sits on it. On
 * first contact it marks itself occupied. It also passes its index, parsed from its own GameObject
 * name, to a PlayerKancha, EnemyKanchay or Bomb component. Boxes, wrappers, caps, rocks and bombs
 * set isAlwaysFill, so leaving never frees the cell.
 */
using UnityEngine;

public class Cell : MonoBehaviour {
    public bool isOccupied = false;
    public bool isAlwaysFill = false;
    public bool isTrigger = false;

    void OnTriggerStay(Collider col){
        if (col.tag == "Player" || col.tag == "kancha" || col.tag == "goldenkancha" || col.tag == "bomb" || col.tag == "rock1" || col.tag == "rock2" || col.tag == "rock3" || 
            col.tag == "stone1" || col.tag == "stone2" || col.tag == "stone3" || col.tag == "matchStick1" || col.tag == "matchStick2" || 
            col.tag == "box" || col.tag == "wrapper" || col.tag=="cap"){
            // OnTriggerStay fires every physics step, so this latch lets only the first contact
            // set state; a second piece arriving meanwhile is not recorded.
            if (!isTrigger){
                isTrigger = true;
                isOccupied = true;
                if (col.tag == "box" || col.tag == "wrapper" || col.tag == "cap" || col.tag == "rock1" || col.tag == "rock2" || col.tag == "rock3" || col.tag=="bomb"){
                    isAlwaysFill = true;
                }
                if (col.tag == "kancha" || col.tag == "goldenkancha"){
                    // The cell's name must be a plain integer such as "12", or int.Parse throws.
                    col.gameObject.GetComponent<EnemyKanchay>().cellOccupiedIndex = int.Parse(this.name);
                }
                if (col.tag=="Player"){
                    col.gameObject.GetComponent<PlayerKancha>().CellOccupiedIndex = int.Parse(this.name);
                }
                if (col.tag=="bomb"){
                    col.gameObject.GetComponent<Bomb>().cellIndexcount = int.Parse(this.name);
                }
            }           
        }
    }
    void OnTriggerExit(Collider col)
    {
        if (col.tag == "Player" || col.tag == "kancha" || col.tag == "goldenkancha" || col.tag == "bomb" || col.tag == "rock1" || col.tag == "rock2" || col.tag == "rock3" || 
            col.tag == "stone1" || col.tag == "stone2" || col.tag == "stone3" || col.tag == "matchStick1" || col.tag == "matchStick2" || 
            col.tag == "box" || col.tag == "wrapper" || col.tag == "cap")
        {
            // Always-fill cells stay occupied and latched after exit; stones and match sticks free
            // the cell.
            if (!isAlwaysFill)
            {
                isOccupied = false;
                isTrigger = false;
            }
            // Indices reset to -1 even on always-fill cells; a bomb's index is not reset.
            if (col.tag == "kancha" || col.tag == "goldenkancha")
            {
                col.gameObject.GetComponent<EnemyKanchay>().cellOccupiedIndex = -1;
            }
            if (col.tag == "Player")
            {
                col.gameObject.GetComponent<PlayerKancha>().CellOccupiedIndex = -1;
            }
        }
    }
  }
