/*
 * Slows any Player-tagged body that enters this trigger by dividing its velocity by resistance.
 */
using UnityEngine;

public class GrassPatch : MonoBehaviour
{

    Rigidbody body;
    public float resistance;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            body = col.GetComponent<Rigidbody>();
            Debug.Log("velocity: " + body.velocity);
            // A resistance of 2 halves the speed, while values below 1 increase it.
            body.velocity = body.velocity/resistance;
            Debug.Log("after deduct velocity: " + body.velocity);
        }
    }
}
