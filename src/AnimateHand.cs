using UnityEngine;

/// <summary>
/// The tutorial's swipe hint: moves the hand from where it was placed towards pointB, then starts
/// again from the same place.
/// </summary>
public class AnimateHand : MonoBehaviour
{
    public Vector3 pointB;
    public float speed = 3f;

    private Vector3 _pointA;

    private void OnEnable()
    {
        _pointA = transform.position;
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, pointB, speed * Time.deltaTime);
        if (transform.position == pointB)
        {
            transform.position = _pointA;
        }
    }
}
