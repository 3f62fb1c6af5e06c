/*
 * Drives a marble that the player aims at rather than shoots. Enabling it counts it in Ballcount,
 * recenters it under its parent and subscribes its event handlers; disabling it undoes each of
 * those. A collision with the player's marble or another marble starts a coroutine that holds a
 * MovingKanchaCount slot until the rigidbody sleeps, and the input controller blocks shots while
 * that count is above zero. During the magic power-up, every marble except the target becomes a
 * kinematic trigger so the shot passes through it. Passing the turn hands this marble's PhotonView
 * to the next player.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class EnemyKanchay : BroadcasterAndReciever, ISelectedKancha
{
    /// <summary>
    /// True only while EnemyKanchaMainRoutine is running; it stops a second routine from starting
    /// and tells OnDisable whether this marble still holds a moving count.
    /// </summary>
    private bool isKanchaMoving;
    /// <summary>
    /// Set by TargetKancha and cleared on a miss, a new selection, game over or disable; while it
    /// is true the magic power-up leaves this marble solid.
    /// </summary>
    public bool isTargetBall;
    /// <summary>
    /// Fixed in Awake: 50 for a marble tagged goldenkancha, 0 for any other.
    /// </summary>
    public int score;
    private Rigidbody enemy_rigidbody;
    private SphereCollider _sphereCollider;
    /// <summary>
    /// -1 means no cell; OnDisable puts it back to -1.
    /// </summary>
    public int cellOccupiedIndex = -1;
    [HideInInspector]
    public bool isInHole;
    public PhotonView _photonView;
    private UnityAction _onPlayerWantToStopEnemyKanchasAction;
    private UnityAction _onMagicPowerUpActivateAction;
    private UnityAction _onMagicPowerUpDeactivateAction;
    private UnityAction _onPowerUpEndAction;
    private UnityAction _onBallMissAction;
    private UnityAction<GameObject> _onTargetKanchaSelectedAction;
    private UnityAction _onGameOverAction;
    private UnityAction<int> _onTurnPassAction;
    private UnityAction<bool> _onPlayerDisconnectedAction;
    Coroutine routine;

    #region Monobehviour Callbacks
    /// <summary>
    /// Caches components here because OnEnable, which Unity runs after Awake, already uses the
    /// rigidbody.
    /// </summary>
    void Awake()
    {
        _photonView = transform.GetComponent<PhotonView>();
        enemy_rigidbody = GetComponent<Rigidbody>();
        _sphereCollider = GetComponent<SphereCollider>();
        if (gameObject.tag == "goldenkancha")
        {
            score = 50;
        }
        else
        {
            score = 0;
        }
    }
    public void TargetKancha()
    {
        isTargetBall = true;
    }
   
    /// <summary>
    /// Each enable adds one to Ballcount, and OnDisable takes one away, so the count tracks active
    /// marbles.
    /// </summary>
    void OnEnable()
    {
        enemy_rigidbody.transform.localPosition = Vector3.zero;
        GameManagerController.Instance.Ballcount++;
        transform.localScale = new Vector3(1, 1, 1);
        transform.parent.localScale = new Vector3(1, 1, 1);
        // Golden marbles keep their own material in single player.
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer && gameObject.tag != "goldenkancha")
        {
            GameManagerController.Instance.ChangeKanchaMaterial(gameObject);
        }

        // Subscribing on enable pairs with the removal in OnDisable, so a marble listens only
        // while it is active.
        SubscribeToEvents();
    }
    /// <summary>
    /// Empty override that does not call base.Start; subscription is done from OnEnable instead.
    /// </summary>
    protected override void Start()
    {

    }
    /// <summary>
    /// Each handler is kept in a field so that OnDisable can remove the same delegate instance it
    /// added.
    /// </summary>
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        EventSys.OnPlayerWantToStopEnemyKanchas.AddListener(_onPlayerWantToStopEnemyKanchasAction += () =>
        {
            enemy_rigidbody.velocity = Vector3.zero;
            enemy_rigidbody.angularVelocity = Vector3.zero;
        });

        EventSys.OnMagicPowerUpActivate.AddListener(_onMagicPowerUpActivateAction += () =>
        {
            // Inactive marbles and the current target are skipped, so only the other marbles in
            // play turn ghost-like; OnMagicPowerUpDeactivate and OnPowerUpEnd make them solid
            // again.
            if (!isTargetBall && gameObject.activeInHierarchy)
            {
                _sphereCollider.isTrigger = true;
                enemy_rigidbody.isKinematic = true;
            }
        });

        EventSys.OnMagicPowerUpDeactivate.AddListener(_onMagicPowerUpDeactivateAction += () =>
        {
            enemy_rigidbody.isKinematic = false;
            _sphereCollider.isTrigger = false;
        });

        EventSys.OnPowerUpEnd.AddListener(_onPowerUpEndAction += () =>
        {
            enemy_rigidbody.isKinematic = false;
            _sphereCollider.isTrigger = false;
        });

        EventSys.OnBallMissed.AddListener(_onBallMissAction += () =>
        {
            isTargetBall = false;
        });

        EventSys.OnTargetKanchaSelected.AddListener(_onTargetKanchaSelectedAction += (GameObject selectedkancha) =>
        {
            isTargetBall = false;
        });

        EventSys.OnGameOver.AddListener(_onGameOverAction += () =>
        {
            isTargetBall = false;
        });

        EventSys.OnTurnPass.AddListener(_onTurnPassAction += (int playerid) =>
        {
            // Ownership goes to the id passed with the turn, so that player's client controls this
            // marble next.
            _photonView.TransferOwnership(playerid);
        });

        EventSys.OnPlayerDisconnected.AddListener(_onPlayerDisconnectedAction += (bool a) =>
        {
            // Only the owning client destroys the network object; destroying the parent removes
            // the whole marble.
            if (_photonView.isMine)
            {
                PhotonNetwork.Destroy(transform.parent.gameObject);
            }
        });
    }

    /// <summary>
    /// Allows only one main routine per marble: further collisions while it runs start none.
    /// </summary>
    private void StartMainRoutineForEnemyKancha()
    {
        if (!isKanchaMoving)
        {
           
            // Unity cannot start a coroutine on an inactive GameObject, so a hit on a disabled
            // marble is ignored.
            if (gameObject.activeInHierarchy)
            {
                StartCoroutine(EnemyKanchaMainRoutine());
            }
        }
    }


    /// <summary>
    /// Holds one MovingKanchaCount slot from the hit until the body sleeps. How soon it sleeps
    /// depends on the Physics.sleepThreshold of 0.7 that GameInputController sets in its Awake.
    /// </summary>
    private IEnumerator EnemyKanchaMainRoutine()
    {
        isKanchaMoving = true;
        GameManagerController.Instance.MovingKanchaCount++;

        yield return new WaitUntil(() => enemy_rigidbody.IsSleeping());

        isKanchaMoving = false;
        routine = null;
        // The guard keeps the shared count from going below zero if it was already lowered
        // elsewhere.
        if (GameManagerController.Instance.MovingKanchaCount > 0)
        {
            GameManagerController.Instance.MovingKanchaCount--;
        }
     
        if (isInHole)
        {
            isInHole = false;
            GameManagerController.Instance.Tutor("Missed! You pot wrong Kancha/Marble. Now again select Target Kancha/Marble.");
        }

        // Makes the marble solid again once it has stopped, in case it was still a kinematic
        // trigger from the power-up.
        enemy_rigidbody.isKinematic = false;
        _sphereCollider.isTrigger = false;
    }
    void OnCollisionEnter(Collision col)
    {
        // Only player and kancha hits play a sound, but bomb and golden marble hits also start the
        // main routine.
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "kancha")
        {
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.kanchahitSound, 1f);
        }
        if (col.gameObject.tag == "Player" || col.gameObject.tag == "kancha" || col.gameObject.tag == "bomb" || col.gameObject.tag == "goldenkancha")
        {
            StartMainRoutineForEnemyKancha();
        }
    }

    /// <summary>
    /// Fires only while this collider is a trigger, which happens during the magic power-up, and
    /// reports the hit position.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "Player")
        {
            GameManagerController.Instance.magic_hit(transform.position);
        }
    }

    /// <summary>
    /// A marble that has stopped while still touching another marble or the player is sent to a new
    /// spot and plays a sound, which pulls apart marbles resting against each other.
    /// </summary>
    void OnCollisionStay(Collision col)
    {
        if (col.gameObject.tag == "kancha" || col.gameObject.tag == "goldenkancha" || col.gameObject.tag == "Player")
        {
            if (enemy_rigidbody.IsSleeping())
            {
                ResetPos();
                SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.pandaySound, 1f);
            }
        }
    }

    /// <summary>
    /// Has the spawner choose a new position, then resets the scale and velocity.
    /// </summary>
    public void ResetPos()
    {
        GameManagerController.Instance.Kanchayspawner.setPos(gameObject, 1f);
        ResetKanachaScale();
        enemy_rigidbody.velocity = Vector3.zero;
    }

    private void ResetKanachaScale()
    {
        gameObject.transform.localScale = new Vector3(1, 1, 1);
    }
    void OnDisable()
    {
        // Any exception while removing listeners is caught and logged, so the counter and state
        // cleanup below still runs.
        try
        {
            EventSys.OnPlayerWantToStopEnemyKanchas.RemoveListener(_onPlayerWantToStopEnemyKanchasAction);
            EventSys.OnMagicPowerUpActivate.RemoveListener(_onMagicPowerUpActivateAction);
            EventSys.OnMagicPowerUpDeactivate.RemoveListener(_onMagicPowerUpDeactivateAction);
            EventSys.OnPowerUpEnd.RemoveListener(_onPowerUpEndAction);
            EventSys.OnBallMissed.RemoveListener(_onBallMissAction);
            EventSys.OnTargetKanchaSelected.RemoveListener(_onTargetKanchaSelectedAction);
            EventSys.OnGameOver.RemoveListener(_onGameOverAction);
            EventSys.OnTurnPass.RemoveListener(_onTurnPassAction);
            EventSys.OnPlayerDisconnected.RemoveListener(_onPlayerDisconnectedAction);
            // Clearing the fields matters because SubscribeToEvents adds with +=; without this,
            // the next enable would combine the old lambdas with the new ones.
            _onPlayerWantToStopEnemyKanchasAction = null;
            _onMagicPowerUpActivateAction = null;
            _onMagicPowerUpDeactivateAction = null;
            _onPowerUpEndAction = null;
            _onBallMissAction = null;
            _onTargetKanchaSelectedAction = null;
            _onGameOverAction = null;
            _onTurnPassAction = null;
            _onPlayerDisconnectedAction = null;
        }
        catch (System.Exception)
        {
            Debug.Log("Scene Is Destroy I Understand!");
        }
        if (GameManagerController.Instance.Ballcount > 0)
        {
            GameManagerController.Instance.Ballcount--;
        }
        // Only a marble still in its main routine holds a moving count to give back.
        if (isKanchaMoving && GameManagerController.Instance.MovingKanchaCount > 0)
        {
            GameManagerController.Instance.MovingKanchaCount--;
        }
        // Puts every per-shot flag back to its default so the marble starts fresh on its next
        // OnEnable.
        cellOccupiedIndex = -1;
        isTargetBall = false;
        isKanchaMoving = false;
        routine = null;
        enemy_rigidbody.velocity = new Vector3(0, 0, 0);
        enemy_rigidbody.isKinematic = false;
        isInHole = false;
    }





    #endregion
}
