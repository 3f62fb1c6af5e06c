/*
 * Turns touch input into the player's turn in two modes. While _isTargetBallSelected is false, a
 * tap picks the target marble, or in auto single player the AI picks one after a delay. Once it is
 * true, a swipe shoots the player's marble. Update calls InputActions unless input is disabled,
 * and InputActions acts only when no marble is moving and no shot is under way. Selection always
 * fires OnTargetKanchaSelected or OnTimeOutKanchaSelection and, half a second later, marks the
 * marble through ISelectedKancha. Events clear the selection and restart AI picking after a miss,
 * pot, level start or resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameInputController : BroadcasterAndReciever
{
    /// <summary>
    /// Passed unchanged to IMove.MovePlayer as the third argument of every shot.
    /// </summary>
    [Header("Force On Kancha")]
    public float ConstForce;
    [SerializeField] private IMove IMovable;
    private KanchaSelection _kanchaSelectionAi;
    public GameObject Swipe;
    /// <summary>
    /// False means taps select a target; true means swipes shoot.
    /// </summary>
    [SerializeField] private bool _isTargetBallSelected;
    /// <summary>
    /// Set when a swipe begins below the top screen strip; a release counts as a shot only if this
    /// is set.
    /// </summary>
    private bool _isBeganStarted;
    private bool _isBeganStartedTargetSelection;
    private Ray _ray;
    private RaycastHit _hit;
    private Vector3 _startpos;
    private Vector3 _endpos;
    private Vector3 _enemyKanchaPos;
    private GameObject _selectedKancha;
    public GameObject SelectedKancha { get { return _selectedKancha; } }
    [SerializeField] private bool _inputDisabled;
    /// <summary>
    /// Handle for the pending delayed marking, so that a new selection can cancel an older one
    /// first.
    /// </summary>
    private Coroutine isKanchaSelectedCall;

    #region Monobehviour Callbacks

    private void Awake()
    {
        // Sets global physics values; the 0.7 sleep threshold decides when EnemyKanchay's
        // IsSleeping wait ends.
        Physics.gravity = new Vector3(0, -9.81f, 0);
        Physics.sleepThreshold = 0.7f;
        _kanchaSelectionAi = GetComponent<KanchaSelection>();
    }
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        EventSys.OnLevelStart.AddListener(() =>
        {
            // The IMove component sits on child 1 of the first player marble.
            IMovable = GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).GetComponent<IMove>();
            StartCoroutine(SelectionKanchaUsingAi());
        });
        EventSys.OnBallMissed.AddListener(() =>
        {
            _isTargetBallSelected = false;
            StartCoroutine(SelectionKanchaUsingAi());
        });
        EventSys.OnBallPot.AddListener((string a) =>
        {
            // Counts active marbles, and restarts AI selection only if at least one is left to aim
            // at.
            int kanchacount = 0;
            _isTargetBallSelected = false;
            for (int j = 0; j < GameManagerController.Instance.Kanchayspawner.kanchayList.Count; j++)
            {
                if (GameManagerController.Instance.Kanchayspawner.kanchayList[j].activeInHierarchy)
                {
                    kanchacount++;
                }
            }
            if (kanchacount > 0)
            {
                StartCoroutine(SelectionKanchaUsingAi());
            }
        });
        EventSys.OnGameStart.AddListener(() =>
        {
            _isBeganStarted = false;
        });
        EventSys.OnGameOver.AddListener(() =>
        {
            _isTargetBallSelected = false;
            GameManagerController.Instance.UserTurnHit = false;
        });
        EventSys.OnGameResume.AddListener(() =>
        {
            StartCoroutine(SelectionKanchaUsingAi());
        });
        EventSys.OnTurnStart.AddListener(() =>
        {
            _isTargetBallSelected = false;
        });
        EventSys.OnRoomReady.AddListener(() =>
        {
            // In multiplayer, selection is manual and the master client begins with input disabled
            // while the other client begins with it enabled.
            UIKanchaSelection.Selectiontype = UIKanchaSelection.SelectionType.Manual;

            if (!PhotonNetwork.isMasterClient)
            {
                _inputDisabled = false;
            }
            else
            {
                _inputDisabled = true;
            }
        });

        // OnTurnComplete and OnTurnStart switch input off and on; OnTurnStart also clears the
        // selection through the earlier listener.
        EventSys.OnTurnComplete.AddListener(() =>
        {
            InputDisbaled = true;
        });

        EventSys.OnTurnStart.AddListener(() =>
        {
            InputDisbaled = false;
        });

    }

    public bool InputDisbaled { get { return _inputDisabled; } set { _inputDisabled = value; } }
    private void Update()
    {
        if (!_inputDisabled)
        {
            InputActions();
        }
    }

    /// <summary>
    /// Acts only in single player when the stored KanchaSelection preference is Auto and
    /// playertries is above zero. After 1.5 s it fires the selection event, cancels any pending
    /// marking and schedules a new one on child 1 of the chosen marble.
    /// </summary>
    private IEnumerator SelectionKanchaUsingAi()
    {
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer)
        {
            if (PlayerPrefs.GetString("KanchaSelection") == UIKanchaSelection.SelectionType.Auto.ToString() && GameManagerController.Instance.playertries > 0)
            {
                yield return new WaitForSeconds(1.5f);

                _selectedKancha = _kanchaSelectionAi.GetMaxDifficultKancha(GameManagerController.Instance.Kanchayspawner.kanchayList, GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay[0], false);
                if (_selectedKancha != null)
                {
                   
                    EventSys.OnTargetKanchaSelected.Invoke(_selectedKancha.transform.GetChild(1).gameObject);
                    StopKanchaSelectionAlreadyRunning();
                    isKanchaSelectedCall = StartCoroutine(TargetKanchaSelected(_selectedKancha.transform.GetChild(1).gameObject));
                }
            }
        }
    }
    /// <summary>
    /// Uses the same picker as auto selection, schedules the marking first, then fires
    /// OnTimeOutKanchaSelection, and returns the chosen marble.
    /// </summary>
    public GameObject SelectionRandomKanchaOnTimeOut()
    {
        _selectedKancha = _kanchaSelectionAi.GetMaxDifficultKancha(GameManagerController.Instance.Kanchayspawner.kanchayList, GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay[0], false);
        StopKanchaSelectionAlreadyRunning();
        isKanchaSelectedCall = StartCoroutine(TargetKanchaSelected(_selectedKancha.transform.GetChild(1).gameObject));
        EventSys.OnTimeOutKanchaSelection.Invoke(_selectedKancha.transform.GetChild(1).gameObject);
        return _selectedKancha;
    }
    private void InputActions()
    {
        // StartGame is recalculated every frame from the moving count before the check below reads
        // it.
        if (GameManagerController.Instance.MovingKanchaCount > 0)
        {
            GameManagerController.Instance.StartGame = false;
        }
        else
        {
            GameManagerController.Instance.StartGame = true;
        }
        if (GameManagerController.Instance.MovingKanchaCount == 0 && GameManagerController.Instance.StartGame && !GameManagerController.Instance.IsBallRolling && !GameManagerController.Instance.UserTurnHit)
        {
            if (!_isTargetBallSelected)
            {
                SelectTargetBall();
            }
            else
            {
                DetectSwipeMoveBall();
            }
        }
    }
    /// <summary>
    /// Converts both screen points to world space, lifts them to the Swipe object's height and
    /// draws the trail between them.
    /// </summary>
    private void ShowSwipeDirection(Vector3 startpos, Vector3 endPos)
    {
        GameManagerController.Instance.hideTrail(true);
        Vector3 pos = Camera.main.ScreenToWorldPoint(startpos);
        Vector3 endpos = Camera.main.ScreenToWorldPoint(endPos);
        pos.y = Swipe.transform.position.y;
        endpos.y = Swipe.transform.position.y;
        GameManagerController.Instance.drawTrail(pos, endpos);
    }
    private void SelectTargetBall()
    {
        // Selection runs if either the stored preference or the static Selectiontype is Manual.
        if (PlayerPrefs.GetString("KanchaSelection") == UIKanchaSelection.SelectionType.Manual.ToString() || UIKanchaSelection.Selectiontype == UIKanchaSelection.SelectionType.Manual)
        {
            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {
                    _enemyKanchaPos = Input.GetTouch(0).position;
                    _ray = Camera.main.ScreenPointToRay(_enemyKanchaPos);

                    if (Physics.Raycast(_ray, out _hit, Mathf.Infinity))
                    {
                        // Only marbles tagged kancha or goldenkancha can be picked; hits on
                        // anything else are ignored.
                        if (_hit.transform.gameObject.tag == "kancha" || _hit.transform.gameObject.tag == "goldenkancha")
                        {
                            _selectedKancha = _hit.transform.gameObject;
                            _isBeganStartedTargetSelection = true;
                        }
                    }
                }
            }

            if (Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Ended)
                {
                    // A release counts only if this same touch sequence began on a valid marble.
                    if (_isBeganStartedTargetSelection)
                    {
                        _isBeganStartedTargetSelection = false;
                        if (_selectedKancha != null)
                        {
                            // In single player the selection is applied here; in multiplayer only
                            // the marble's name is sent through OnKanchaCall.
                            if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer)
                            {
                                EventSys.OnTargetKanchaSelected.Invoke(_selectedKancha);
                                StopKanchaSelectionAlreadyRunning();
                                isKanchaSelectedCall = StartCoroutine(TargetKanchaSelected(_selectedKancha));
                            }
                            else
                            {
                                EventSys.OnKanchaCall.Invoke(_selectedKancha.name);
                            }
                        }
                    }
                }
            }

        }
    }
    public void StopKanchaSelectionAlreadyRunning()
    {
        if (isKanchaSelectedCall != null)
        {
            StopCoroutine(isKanchaSelectedCall);
            isKanchaSelectedCall = null;
        }
    }
    /// <summary>
    /// After 0.5 s, calls TargetKancha on the marble and switches input to swipe mode.
    /// </summary>
    public IEnumerator TargetKanchaSelected(GameObject selectedKancha)
    {
        yield return new WaitForSeconds(0.5f);
        ISelectedKancha iselectedkancha = selectedKancha.GetComponent<ISelectedKancha>();
        Debug.Log(iselectedkancha);
        
        iselectedkancha.TargetKancha();
        _isTargetBallSelected = true;
    }
    private void DetectSwipeMoveBall()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                // Touches in the top 68 pixels are ignored, so taps there do not start a swipe.
                if (Input.GetTouch(0).position.y< Screen.height -68)
                {
                    _startpos = Input.GetTouch(0).position;
                    _isBeganStarted = true;
                }
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                if (Input.GetTouch(0).position.y < Screen.height - 68)
                {
                    Vector2 Startpos = Input.GetTouch(0).position;
                    Vector3 pos1 = Camera.main.ScreenToWorldPoint(Startpos);
                }
            }
        }

        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                // The release must be below the top 50 pixels and more than 20 pixels from the
                // start; for example, (100,200) to (100,260) is 60 pixels and fires a shot.
                if (Input.GetTouch(0).position.y < Screen.height - 50)
                {
                    _endpos = Input.GetTouch(0).position;

                    if (Vector3.Distance(_startpos, _endpos) > 20 && _isBeganStarted)
                    {
                        if (GameManagerController.Instance != null)
                        {
                            // Looks up IMove again for each shot, so it uses whatever player
                            // marble is currently first in the pool.
                            IMovable = GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).GetComponent<IMove>();
                        }
 
                        SwipeCall(IMovable);
                    }

                    // Any release in the allowed area ends the swipe, whether or not it fired.
                    _isBeganStarted = false;
                }
            }
        }
    }
    private void SwipeCall(IMove imove)
    {
        // The length is in world units and the angle is in screen degrees; OnSwipe and the trail
        // run even when imove is null.
        float length = GetLength(_startpos, _endpos);
        float angle = GetAngle(_startpos, _endpos);

        if (imove != null)
        {
            imove.MovePlayer(angle, length, ConstForce);
        }
        EventSys.OnSwipe.Invoke();
        ShowSwipeDirection(_startpos, _endpos);
    }
    /// <summary>
    /// Returns atan2 of the screen delta in degrees, from -180 to 180, with 0 pointing right; (0,0)
    /// to (0,100) gives 90.
    /// </summary>
    public float GetAngle(Vector3 startPos, Vector3 endPos)
    {
        Vector3 dir = endPos - startPos;
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        return angle;
    }
    /// <summary>
    /// Distance between the two points after ScreenToWorldPoint, so its size depends on the main
    /// camera's projection.
    /// </summary>
    public float GetLength(Vector3 startPos, Vector3 endPos)
    {
        Vector3 startpos = Camera.main.ScreenToWorldPoint(startPos);
        Vector3 endpos = Camera.main.ScreenToWorldPoint(endPos);

        float Distance = (endpos - startpos).magnitude;

        return Distance;
    }
    #endregion
}
