/*
 * Stores only a public scale vector and defines no behaviour.
 */
using UnityEngine;
using DG.Tweening;

public class SqueezBall : MonoBehaviour {

    public Vector3 scale;
	


}
