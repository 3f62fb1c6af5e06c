/*
 * Plays the border sound when the player or an enemy marble hits this wall. During a rolling pot
 * turn, the first player hit also adds one bonus and hitWallScore points.
 */
using UnityEngine;

public class Side_wall : MonoBehaviour {

    public int hitWallScore = 10;
	public bool onceHit=false;

	void OnCollisionEnter(Collision col)
    {		
		
		if (col.gameObject.tag == "Player" || col.gameObject.tag == "kancha") {
			
			SingletoneBehaviour<AudioManager>.Instance.PlayOnShot (SingletoneBehaviour<AudioManager>.Instance.borderSound, 1f);
		}

		if (col.gameObject.tag == "Player") {
				PlayerKancha playerKancha=col.gameObject.GetComponent<PlayerKancha>();

				if (GameManagerController.Instance.IsBallRolling == true && playerKancha._turnType==PlayerKancha.TurnType.PotTurn && !onceHit) {
					
					// onceHit is not cleared in this class, so the wall gives no further reward
					// while the flag stays set.
					onceHit = true;
					GameManagerController.Instance.bonusCount++;
					playerKancha.Score += hitWallScore;
				} 
			}
			
	}



}
