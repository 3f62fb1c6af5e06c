/*
 * Controls the player's marble through a shot and settles the outcome. MovePlayer aims and
 * launches it; the swipe event then starts a routine that marks the ball as rolling, counts it in
 * GameManagerController.MovingKanchaCount and waits until the rigidbody sleeps. On a hit turn,
 * touching the target first switches to a pot turn, otherwise the shot is a miss; a pot turn that
 * comes to rest is a miss. Hole events decide scoring: potting after hitting the target scores and
 * removes the target, while potting without a hit, or an enemy marble going in, counts as a miss
 * or foul. Listeners are added in OnEnable and removed in OnDisable.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerKancha: BroadcasterAndReciever, IMove
{
    /// <summary>
    /// HitTurn is the default restored by ResetMembers; OnBallHitByTarget switches to PotTurn, and
    /// that choice decides which routine the next swipe starts and which bonus a pot earns.
    /// </summary>
    public enum TurnType
    {
        PotTurn,
        HitTurn
    }

    /// <summary>
    /// Static, so shared by every instance: AddForce, OnBallHitByTarget and OnSucessfullPot clear
    /// it, while each miss path sets it.
    /// </summary>
    public static bool IsMissed = false;

    public TurnType _turnType;
    public bool BallHitFirstWithTarget;
    public bool FirstTimeCollide=false;
    public int GoldenKanchaReward = 0;
    /// <summary>
    /// Non-null while the hit routine runs; DecideSwipeOrPotTurn checks it so a second swipe cannot
    /// start a second routine and count the ball twice.
    /// </summary>
    Coroutine _hitRoutine = null;
    public bool IsHitWithGoldenKancha;
    Coroutine _potRoutine = null;

    public int CellOccupiedIndex = -1;

    [HideInInspector] public Vector3 prePos;
    [HideInInspector] public Rigidbody Rigibody;
    /// <summary>
    /// Starts at 5 and is put back to 5 by ResetMembers; a pot after a hit on a hit turn adds 20,
    /// giving 25.
    /// </summary>
    public int Score = 0;
    public bool ShouldPotWhitoutHit;
    [HideInInspector] public GameObject target;

    #region OBSERVER VARIABLES

    UnityEngine.Events.UnityEvent _playerKanchaEvents;

    UnityEngine.Events.UnityAction OnSwipeAction;

    UnityEngine.Events.UnityAction _onplayerkanchainholeAction;

    UnityEngine.Events.UnityAction<GameObject> _onEnemykanchainholeAction;

    UnityEngine.Events.UnityAction _onGameOverAction;
    UnityEngine.Events.UnityAction _onLevelStartAction;
    UnityEngine.Events.UnityAction<string> _onTimeOutAction;

    #endregion

    #region
    private void Awake()
    {
        Rigibody = gameObject.transform.GetComponent<Rigidbody>();
        _turnType = TurnType.HitTurn;
    }

    /// <summary>
    /// Left empty so the base Start doesn't run SubscribeToEvents after OnEnable already has, which
    /// would add each listener twice.
    /// </summary>
    protected  override  void Start()
    {

    }

    void OnEnable()
    {
        transform.localPosition = Vector3.zero;
        ResetMembers();
        SubscribeToEvents();
    }
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        // Each += combines into a field that OnDisable nulls, so the delegate passed here is only
        // the new handler, the same object RemoveListener later receives.
        EventSys.OnSwipe.AddListener(OnSwipeAction += StartMainCoroutine);

        // Three outcomes: touching the target first means a scored pot; no hit and no miss yet
        // means a pot without a hit, treated as a miss with the turn ended; otherwise the shot
        // already missed, and the marble is just put back and stopped.
        EventSys.OnPlayerKanchaInHole.AddListener(_onplayerkanchainholeAction += () =>
        {
            if (BallHitFirstWithTarget)
            {
                StopPlayerCoroutine();
                EventSys.OnPlayerWantToStopEnemyKanchas.Invoke();
                StartCoroutine(HideHitKancha()); 
            }
            else if (!IsMissed)
            {
                ///kancha pot without hit
                Score = 5;
                StopPlayerCoroutine();
                OnPotMiss(); resetPlayerPos();
                  UnitySingleton<GameManagerController>.Instance.UserTurnHit =false;
               EventSys.OnPlayerWantToStopEnemyKanchas.Invoke();
            }
            else
            {
               
                resetPlayerPos();
                StopPlayerKancha();
                
            }
        });
        // When nothing is rolling, Missed runs unless a miss is already recorded; during a roll
        // the shot ends as a pot miss. Either way the foul display is shown and its sound plays.
        EventSys.OnEnemyKanchaInHole.AddListener(_onEnemykanchainholeAction += (GameObject kancha) =>
        {
            if (!UnitySingleton<GameManagerController>.Instance.IsBallRolling) 
            {
                if ( !IsMissed )
                {
                    StopPlayerCoroutine();
                    Missed();
                }
                
            }
            else 
            {
                StopPlayerCoroutine();
                OnPotMiss();
            }
            UnitySingleton<GameManagerController>.Instance.foul.SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.pandaySound, 1f);
        });
        EventSys.OnGameOver.AddListener(_onGameOverAction += ResetMembers);
        EventSys.OnLevelStart.AddListener(_onLevelStartAction += ResetMembers);
        EventSys.OnTimeOut.AddListener(_onTimeOutAction += (string a) => { ResetMembers(); });
    }
    /// <summary>
    /// Resets the marble after 0.4 s in parallel, then waits until no marble is moving. Example: on
    /// a hit turn with no golden marble, Score 5 becomes 25 and GameScoring gets 25 plus
    /// GoldenKanchaReward; on a pot turn Score stays 5 and a wall bonus spawns instead. The
    /// target's parent, if set, is hidden before the level check and the success event.
    /// </summary>
    IEnumerator HideHitKancha()
    {
        StartCoroutine(WaitAndSetPos());
        yield return new WaitUntil(() => { return (UnitySingleton<GameManagerController>.Instance.MovingKanchaCount == 0); });
        if (!IsMissed)
        {
            if (!IsHitWithGoldenKancha)
            {
                if (_turnType == TurnType.HitTurn)
                {
                    Score += 20;
                    UnitySingleton<GameManagerController>.Instance.spawnDuringHitPotBonus(this.transform.position);
                }
                else
                {
                    UnitySingleton<GameManagerController>.Instance.spawnWallBonus(this.transform.position, UnitySingleton<GameManagerController>.Instance.bonusCount);
                }
            }
            else
            {
                UnitySingleton<GameManagerController>.Instance.SpawnGoldenKanchaBonus(this.transform.position);
            }

            IsHitWithGoldenKancha = false;
            SingletoneBehaviour<AudioManager>.Instance.playPotSound(SingletoneBehaviour<AudioManager>.Instance.potSound, false, 1);
            UnitySingleton<GameManagerController>.Instance.GameScoring(Score+GoldenKanchaReward);

        }

        UnitySingleton<GameManagerController>.Instance.UserTurnHit = false;
        GoldenKanchaReward = 0;
        Score = 5;
        if (target != null)
        {
            target.transform.parent.gameObject.SetActive(false);
            UnitySingleton<GameManagerController>.Instance.PlayPowEffect(target.transform.position);
        }
        StartCoroutine(CheckLevelCompleted());
        OnSucessfullPot();

    }
    IEnumerator CheckLevelCompleted()
    {
        yield return new WaitForSeconds(0.8f);
        UnitySingleton<GameManagerController>.Instance.CheckLevelCompleted();

    }
    IEnumerator WaitAndSetPos()
    {
        yield return new WaitForSeconds(0.4f);
        resetPlayerPos();
    }
    /// <summary>
    /// Any exception while removing listeners is swallowed so the velocity and count cleanup below
    /// still runs; the fields are nulled so the next OnEnable builds fresh delegates.
    /// </summary>
    void OnDisable()
    {
        try
        {
            EventSys.OnSwipe.RemoveListener(OnSwipeAction);
            EventSys.OnPlayerKanchaInHole.RemoveListener(_onplayerkanchainholeAction);
            EventSys.OnEnemyKanchaInHole.RemoveListener(_onEnemykanchainholeAction);
            EventSys.OnLevelStart.RemoveListener(_onLevelStartAction);
            EventSys.OnGameOver.RemoveListener(_onGameOverAction);
            EventSys.OnTimeOut.RemoveListener(_onTimeOutAction);

            OnSwipeAction = null;
            _onplayerkanchainholeAction = null;
            _onEnemykanchainholeAction = null;
            _onLevelStartAction = null;
            _onGameOverAction = null;
            _onTimeOutAction = null;
        }
        catch
        {

        }

        Rigibody.velocity = Vector3.zero;
        // Gives back the moving count a running shot routine holds, with a floor of zero so the
        // count never goes negative; the routine stops with the object, so its handle goes too.
        if ((_hitRoutine != null || _potRoutine != null) && UnitySingleton<GameManagerController>.Instance.MovingKanchaCount > 0)
            UnitySingleton<GameManagerController>.Instance.MovingKanchaCount--;
        _hitRoutine = null;
        _potRoutine = null;

    }
    #endregion
    public void MovePlayer(float angle, float force, float constForce)
    {
        AddForce(angle, force, constForce);
    }
    /// <summary>
    /// Clears the first-collision flag and IsMissed for the new shot and stores prePos, which the
    /// boomerang reset returns to. Rotation about y is 90 minus angle: an angle of 120 gives -30
    /// degrees.
    /// </summary>
    void AddForce(float angle, float distance, float constForce)
    {
        BallHitDetection.isFirstCollide = false;
        IsMissed = false;
        if (gameObject.name == "magic")
        {
            EventSys.OnMagicPowerUpActivate.Invoke();
        }



        prePos = transform.position;
        // For these power-up marbles the manager's CalculateHealth runs once per shot.
        if (gameObject.name == "metal" || gameObject.name == "bouncy" || gameObject.name == "bomberrang" || gameObject.name == "jumping" || gameObject.name == "speedy" || gameObject.name == "magic")
        {
           
                UnitySingleton<GameManagerController>.Instance.CalculateHealth(gameObject.name);
           
        }
        gameObject.transform.localRotation = Quaternion.Euler(new Vector3(0, -(angle - 90), 0));
        // The impulse depends on the swipe alone, whatever the frame rate.
        Rigibody.AddRelativeForce(Vector3.forward * distance * constForce, ForceMode.Impulse);
        if (gameObject.name == "jumping")
        {
            // Uses the default ForceMode.Force, so this single call is a small upward push over
            // one physics step rather than an impulse.
            Rigibody.AddForce(0, 700, 0);
        }
    }
    #region COROUTONIZATION
    public void StartMainCoroutine()
    {
     
        StartCoroutine(DecideSwipeOrPotTurn());
    }

    /// <summary>
    /// Picks the routine from _turnType after the next physics step; if a routine for that turn is
    /// already running, no new one starts.
    /// </summary>
    IEnumerator DecideSwipeOrPotTurn()
    {
        yield return new WaitForFixedUpdate();
        switch (_turnType)
        {
            case TurnType.PotTurn:
                if (_potRoutine == null)
                    _potRoutine = StartCoroutine(UserPotTurnRoutine());

                break;
            case TurnType.HitTurn:
                if (_hitRoutine == null)
                    _hitRoutine = StartCoroutine(UserHitTurnRoutine());
                break;
        }
       
    }
    IEnumerator UserPotTurnRoutine()
    {   
        UnitySingleton<GameManagerController>.Instance.IsBallRolling = true;
         UnitySingleton<GameManagerController>.Instance.MovingKanchaCount++;
        // A frame first, so the handle is stored before a striker already at rest ends the routine.
        yield return null;
        yield return new WaitUntil(() => { return Rigibody.IsSleeping();});
        UserPotTurn();
    }

    IEnumerator UserHitTurnRoutine()
    {
        
        UnitySingleton<GameManagerController>.Instance.IsBallRolling = true;
        UnitySingleton<GameManagerController>.Instance.MovingKanchaCount++;
        yield return null;
        yield return new WaitUntil(() => { return Rigibody.IsSleeping(); });
        UserHitTurn();
    }

    /// <summary>
    /// Stops whichever routine is running, then does the same stop bookkeeping as a finished
    /// routine; the count is decremented even when no routine was running, but never below zero.
    /// </summary>
    public void StopPlayerCoroutine()
    {
        if (_potRoutine != null)
        {
            StopCoroutine(_potRoutine);
            _potRoutine = null;
        }
        if (_hitRoutine != null)
        {
            StopCoroutine(_hitRoutine);
            _hitRoutine = null;
        }
        onKanchaStopMoving();
        StopPlayerKancha();

    }
    /// <summary>
    /// Clears both handles first because the routine is ending, so the next swipe can start a new
    /// one.
    /// </summary>
    void UserHitTurn()
    {
        _hitRoutine = null;
        _potRoutine = null;
      
        if (BallHitFirstWithTarget)
        {
             OnBallHitByTarget();
        }
        else
        {
            OnBallMissTarget();
        }
        onKanchaStopMoving();

    }
    void UserPotTurn()
    {
        _potRoutine = null;
        _hitRoutine = null;
        OnPotMiss();
        onKanchaStopMoving();
    }
    private void onKanchaStopMoving()
    {
        // Started on the manager, so it belongs to the manager and keeps running if this marble is
        // disabled.
        UnitySingleton<GameManagerController>.Instance.StartCoroutine(UnitySingleton<GameManagerController>.Instance.WaitandSetIsBallRolling());
        if (UnitySingleton<GameManagerController>.Instance.MovingKanchaCount > 0 )
            UnitySingleton<GameManagerController>.Instance.MovingKanchaCount--;
    }
    /// <summary>
    /// Switching to PotTurn makes the next swipe run the pot routine; target must be set here,
    /// since its name is read.
    /// </summary>
    void OnBallHitByTarget()
    {
     
        IsMissed = false;
        _turnType = TurnType.PotTurn;
        CheckPowerupHealth();
        if (this.gameObject.name == "bomberrang")
        {
            ResetPoswhileUsingPowerUp();
        }
        EventSys.OnBallHitByTarget.Invoke(target.name);
    }
    void OnBallMissTarget() 
    {
        IsMissed = true;
        CheckPowerupHealth();
        if (this.gameObject.name == "bomberrang")
        {
            ResetPoswhileUsingPowerUp();
        }
        if (gameObject.name == "magic")
        {
            EventSys.OnMagicPowerUpDeactivate.Invoke();
        }
        target = null;
        ResetMembers();
        StartCoroutine(FireMissEvent());
    }
    public void OnPotMiss()
    {
        IsMissed = true;
        CheckPowerupHealth();
        if (gameObject.name == "magic")
        {
            EventSys.OnMagicPowerUpDeactivate.Invoke();
        }

        target = null;
        ResetMembers();
        StartCoroutine(FireMissEvent());
    
    }
    /// <summary>
    /// The success event fires by name after 1 s and reads target.name, so target has to stay set
    /// until then; FireSuccessPotEvent clears it.
    /// </summary>
    public void OnSucessfullPot()
    {
        StopPlayerKancha();
        IsMissed = false;

        CheckPowerupHealth();
        if (gameObject.name == "magic")
        {
            EventSys.OnMagicPowerUpDeactivate.Invoke();
        }
        ResetMembers();
       
        if(Singleton.Instance.Type==Singleton.GameType.Multiplayer)
        {
            Invoke("FireSuccessPotEvent", 1f);
        }
        else
        {
            Invoke("FireSuccessPotEvent", 1f);
        }

    }

    
    #endregion

    public void StopPlayerKancha()
    {
        Rigibody.velocity = Vector3.zero;
        Rigibody.angularVelocity = Vector3.zero;
    }
    /// <summary>
    /// Returns the per-shot fields to their baseline; target and IsMissed are left as they are.
    /// </summary>
    public void ResetMembers()
    {

        BallHitFirstWithTarget = false;
        FirstTimeCollide = false;
        _turnType = TurnType.HitTurn;
        Score = 5;
        GoldenKanchaReward = 0;
        ShouldPotWhitoutHit = false;
        IsHitWithGoldenKancha = false;

    }
    /// <summary>
    /// IsMissed is set true first, so LooseTryEffect and CalculateTries in waitForPlayerKanchaStops
    /// run only if something clears it again before rolling stops; either way it ends true.
    /// </summary>
    public void Missed()
    {
        IsMissed = true;
        CheckPowerupHealth();
        StartCoroutine(waitForPlayerKanchaStops());
        UnitySingleton<GameManagerController>.Instance.playPlayerKanchaMissSound();
        if (gameObject.name == "magic")
        {
            EventSys.OnMagicPowerUpDeactivate.Invoke();
        }
        target = null;
        ResetMembers();
        StartCoroutine(FireMissEvent());
    }
    /// <summary>
    /// Both game types wait 1 s; then tries are recalculated, the miss event fires, multiplayer
    /// also ends the turn, and the bonus count is zeroed.
    /// </summary>
    IEnumerator FireMissEvent()
    {
        if(Singleton.Instance.Type==Singleton.GameType.Multiplayer)
        {
            yield return new WaitForSeconds(1f);

        }
        else
        {
            yield return new WaitForSeconds(1f);
        }
        UnitySingleton<GameManagerController>.Instance.CalculateTries();
        EventSys.OnBallMissed.Invoke();
    
        if(Singleton.Instance.Type==Singleton.GameType.Multiplayer)
        {
            EventSys.OnTurnFinish.Invoke();
        }
        UnitySingleton<GameManagerController>.Instance.bonusCount = 0;
    }
    void FireSuccessPotEvent()
    {
        Debug.Log("targetName="+target.name);
        EventSys.OnBallPot.Invoke(target.name);
        UnitySingleton<GameManagerController>.Instance.bonusCount = 0;
        target = null;
    }
    IEnumerator waitForPlayerKanchaStops()
   {
       
        yield return new WaitUntil(() => { return !UnitySingleton<GameManagerController>.Instance.IsBallRolling;});
        if(!IsMissed)
        {
            UnitySingleton<GameManagerController>.Instance.LooseTryEffect();
            UnitySingleton<GameManagerController>.Instance.CalculateTries();

        }
        IsMissed = true;

    }
    /// <summary>
    /// prePos is the marble's world position at the shot, so moving the parent there and zeroing
    /// the local offset puts the marble back where it was fired from, at rest.
    /// </summary>
    public void ResetPoswhileUsingPowerUp()
    {
        transform.parent.position = prePos;
        transform.localPosition = Vector3.zero;
        Rigibody.velocity = Vector3.zero;
    }



    void CheckPowerupHealth()
    {
        // Same name list as AddForce; only these marbles have power-up health to check.
        if (gameObject.name == "metal" || gameObject.name == "bouncy" || gameObject.name == "bomberrang" || gameObject.name == "jumping" || gameObject.name == "speedy" || gameObject.name == "magic")
        {
            Debug.Log("kanch name:" + gameObject.name);
            UnitySingleton<GameManagerController>.Instance.CheckPowerUpHealthEmpty(gameObject.name);

        }
    }
    /// <summary>
    /// The boomerang gets its scale reset and goes back to its launch point; every other marble is
    /// placed by the spawner.
    /// </summary>
    public void resetPlayerPos()
    {
        if (gameObject.name != "bomberrang")
        {
            resetPos();
        }
        else
        {
            resetKanachaScale();
            ResetPoswhileUsingPowerUp();
        }

    }
    private void resetPos()
    {

        UnitySingleton<GameManagerController>.Instance.Kanchayspawner.setPos(gameObject,1);
    }
    private void resetKanachaScale()
    {

        gameObject.transform.localScale = new Vector3(1,1,1);

    }
}
