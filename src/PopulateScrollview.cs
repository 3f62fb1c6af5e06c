/*
 * On enable it asks LoadInventory to load strikers; on disable it sets the input controller's
 * InputDisbaled flag to false.
 */
using UnityEngine;

public class PopulateScrollview : MonoBehaviour
{
    public LoadInventory loadinventory;
    public GameObject Input;

    public void OnEnable()
    {

        loadinventory.loadStriker();
    }

    void OnDisable()
    {

        // Input must carry a GameInputController, or GetComponent returns null and this line
        // throws.
        Input.GetComponent<GameInputController>().InputDisbaled = false;
    }

}
