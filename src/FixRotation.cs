/*
 * Keeps this object at the local offset from Kancha that was captured in Awake, reapplying it
 * every frame.
 */
using UnityEngine;

public class FixRotation : MonoBehaviour
{
    public Transform Kancha;
    private Vector3 distance;

    public void Awake()
    {
        distance = gameObject.transform.localPosition - Kancha.localPosition;
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = Kancha.localPosition + distance;
    }
}
