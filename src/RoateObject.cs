/*
 * Spins its transform 30 degrees per second about its local y axis.
 */
using UnityEngine;

public class RoateObject : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * 30.0f); // y-axis
    }
}
