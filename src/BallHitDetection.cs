/*
 * Handles the player marble's collisions during a shot. OnCollisionEnter passes marble and bomb
 * contacts to DetectCollision only while GameManagerController reports the ball rolling, and it
 * shakes the camera for any obstacle it hits. In DetectCollision, the first marble touched in a
 * shot decides whether the target was hit, which sets PlayerKancha flags, the reward and the
 * effects. A bomb contact instead stops both bodies, ends the turn and starts a coroutine that
 * moves the bomb and shows the tries panel two seconds later.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.EventSystems;

public class BallHitDetection : BroadcasterAndReciever


{
    private PlayerKancha playerkancha;

    private EnemyKanchay enemykancha;

    private Rigidbody player_rigid;
   

    /// <summary>
    /// Static, so every instance shares it; it is cleared whenever contact with a marble ends.
    /// </summary>
    public static bool isFirstCollide = false;

	/// <summary>
	/// Inspector values, passed unchanged to any IObstacle the ball hits.
	/// </summary>
	public float CameraShakeDuration,CameraShakeAmount;

	void Awake()
    {
        playerkancha = gameObject.GetComponent<PlayerKancha>();

        player_rigid = gameObject.GetComponent<Rigidbody>();

    }

    void OnCollisionEnter(Collision col)
    {

        if(col.gameObject.tag=="kancha" || col.gameObject.tag == "goldenkancha" || col.gameObject.tag=="bomb")
		{
			if (GameManagerController.Instance.IsBallRolling) {
				DetectCollision(col);
			}

        }

		// This runs for every collision, whether or not the ball is rolling, so obstacles shake
		// the camera even between shots.
		IObstacle iobstacle=col.gameObject.GetComponent<IObstacle>();

		if(iobstacle!=null)
		{

			iobstacle.ShakeCamera(CameraShakeDuration,CameraShakeAmount);
		}
    }
    void OnCollisionExit(Collision col)
    {
        if (col.gameObject.tag == "kancha" || col.gameObject.tag == "goldenkancha")
        {
            isFirstCollide = false;
        }
    }

    private void DetectCollision(Collision col)
    {
        if (GameManagerController.Instance.IsBallRolling==true) {

            if (col.gameObject.tag == "kancha" || col.gameObject.tag == "goldenkancha") {


                // FirstTimeCollide lets only the first marble contact count; while the flag stays
                // set, later contacts skip this block.
                if (!playerkancha.FirstTimeCollide) {
                    playerkancha.FirstTimeCollide = true;

                    enemykancha = col.gameObject.GetComponent<EnemyKanchay>();

                    // Once UserTurnHit is true, the target has already been hit this turn, so
                    // later first contacts do not re-evaluate it.
                    if (!GameManagerController.Instance.UserTurnHit) {
						if (enemykancha.isTargetBall == false) {
							playerkancha.BallHitFirstWithTarget = false;
				
						} else {
							if (Singleton.Instance.Type == Singleton.GameType.Multiplayer) {

								EventSys.PlayHitSound.Invoke ();
							}
							// On a target hit, this records the marble, sets the pot-without-hit
							// rule, marks the turn as hit and highlights the current hole.
							playerkancha.target = enemykancha.gameObject;
							playerkancha.BallHitFirstWithTarget = true;
							playerkancha.ShouldPotWhitoutHit = true;
							GameManagerController.Instance.UserTurnHit = true;
							GameManagerController.Instance.holePotEffect (GameManagerController.Instance.CurrentHole, true);

							if (col.gameObject.tag == "goldenkancha") {
								// A golden target gives the player marble a fixed reward of 45.
								playerkancha.GoldenKanchaReward = 45;
								playerkancha.IsHitWithGoldenKancha = true;
							}

							SingletoneBehaviour<AudioManager>.Instance.playTargetHitSound (SingletoneBehaviour<AudioManager>.Instance.TagetKanchaHitSound, false, 1);
							GameManagerController.Instance.Tutor ("Swipe Striker Kancha/Marble and Pot the Striker Kancha/Marble.");
							GameManagerController.Instance.strikeEffectKancha (transform.position);
							// The strike effect is spawned locally and also broadcast through
							// PlayStrikeEffect at the same position.
							EventSys.PlayStrikeEffect.Invoke (transform.position);

						}

                    }

                }
            }
            // On the pot turn that follows a target hit, touching a marble voids the pot.
            if (col.gameObject.tag == "kancha" || col.gameObject.tag == "goldenkancha") {

                if (playerkancha.ShouldPotWhitoutHit && playerkancha._turnType == PlayerKancha.TurnType.PotTurn) {

                    playerkancha.ShouldPotWhitoutHit = false;
                    playerkancha.BallHitFirstWithTarget = false;
                }
            }
        }

        //..................BOMB DETECT
        if(GameManagerController.Instance.IsBallRolling == true && col.gameObject.tag == "bomb")
        {
            // Both bodies stop at once, so neither keeps moving while the game-over steps run.
            col.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;

            player_rigid.velocity = Vector3.zero;
            player_rigid.angularVelocity = Vector3.zero;

            GameManagerController.Instance.StartGame=false;
            GameManagerController.Instance.playbombFlash();
            // Clearing IsBallRolling keeps any further contact this shot out of DetectCollision,
            // so the bomb is handled only once.
            GameManagerController.Instance.IsBallRolling = false;
            GameManagerController.Instance.UserTurnHit = false;
            playerkancha.StopPlayerCoroutine();
            playerkancha.ResetMembers();
            StartCoroutine(wait(col.gameObject));
            GameManagerController.Instance.CameraShake.ShakeCamera();
            EventSys.OnGameOver.Invoke();
        }
    }

    IEnumerator wait(GameObject col)
    {
        // The bomb moves at once; the tries panel appears only after the two-second delay, and
        // StartGame is cleared again at that point.
        resetBombPos(col);
        yield return new WaitForSeconds(2);
        GameManagerController.Instance.getTries_panel.SetActive(true);
        GameManagerController.Instance.Uievent.setCameraLayer();
        GameManagerController.Instance.StartGame=false;

        SingletoneBehaviour<AudioManager>.Instance.stopSingle();
        SingletoneBehaviour<AudioManager>.Instance.stopExtraSFx (SingletoneBehaviour<AudioManager>.Instance.soundSource2);
    }

    void resetBombPos(GameObject obj)
    {
        // This frees the cell stored in Bomb.cellIndexcount and then has the spawner place the
        // bomb with 1 as the second argument, in the same order BombResetter uses.
        GameManagerController.Instance.Kanchayspawner.freeCell(obj.GetComponent<Bomb>().cellIndexcount);
        GameManagerController.Instance.Kanchayspawner.setPos(obj,1);
    }

    void panday(GameObject col)
    {
        // Plays the sound, moves the given object to the position the spawner returns and sets
        // StartGame back to true.
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.pandaySound, 1);
        Vector3 v=GameManagerController.Instance.Kanchayspawner.CheckFreeCellLinearlySetKanchaPos();
        col.transform.position = v;
        GameManagerController.Instance.StartGame = true;
    }
	
}
