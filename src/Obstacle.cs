/*
 * Lets an obstacle shake the game camera by passing duration and amount on to the shared
 * CameraShake.
 */
using UnityEngine;


public class Obstacle : MonoBehaviour,IObstacle {


	#region Public Functions
	public void ShakeCamera(float duration, float amount)
	{
		GameManagerController.Instance.CameraShake.ShakeCamera(duration, amount);
	}
	#endregion
}
