/*
 * Moves its object back and forth forever between its position at enable time and pointB, each leg
 * taking maxSpeed seconds, by chaining MoveObject coroutines.
 */
using UnityEngine;
using System.Collections;

public class PingPong : MonoBehaviour {

    public float maxSpeed;
    public Vector3 pointB;
    public Vector3 pointA;


    void OnEnable() 
    {
        StartCoroutine("pingPongObstacle");
    }

    public IEnumerator pingPongReverseObstacle()
    {
        // pointA is overwritten with the current position, so the inspector value of pointA is not
        // used.
        pointA = transform.position;
        while (true)
        {

            yield return StartCoroutine(MoveObject(this.gameObject.transform, pointB, pointA, maxSpeed));

            yield return StartCoroutine(MoveObject(this.gameObject.transform, pointA, pointB, maxSpeed));
        }
    }

    public IEnumerator pingPongObstacle()
    {
        pointA = transform.position;
        while (true)
        {

            yield return StartCoroutine(MoveObject(this.gameObject.transform, pointA, pointB, maxSpeed));

            yield return StartCoroutine(MoveObject(this.gameObject.transform, pointB, pointA, maxSpeed));
        }
    }

    IEnumerator MoveObject(Transform thisTransform, Vector3 startPos, Vector3 endPos, float time)
    {
        var i = 0.0f;
        // maxSpeed is a duration: with 2, i grows by deltaTime/2 each frame and a leg takes about
        // 2 s.
        var rate = 1.0f / time;
        while (i < 1.0f)
        {
            i += Time.deltaTime * rate;
            // Lerp clamps i at 1, so the final overshooting step lands exactly on endPos.
            thisTransform.position = Vector3.Lerp(startPos, endPos, i);
            yield return new WaitForEndOfFrame();
        }
    }
}
