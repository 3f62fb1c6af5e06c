using UnityEngine;

public class GrassPatch : MonoBehaviour
{

    Rigidbody r;
    public float resistance;

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            r = col.GetComponent<Rigidbody>();
            Debug.Log("velocity: " + r.velocity);
            // Example: a resistance of 2 halves the speed, and values between 0 and 1 speed the
            // marble up.
            r.velocity = r.velocity/resistance;
            Debug.Log("after deduct velocity: " + r.velocity);
        }
    }
}
