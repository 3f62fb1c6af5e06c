/*
 * Hole trigger that reacts to marbles only while detection is on. Turn events switch detection off
 * when a turn completes and back on when a turn starts, and single-player mode forces it on at
 * each enable. The player marble entering the hole raises OnPlayerKanchaInHole and clears
 * StartGame. An enemy or golden marble raises OnEnemyKanchaInHole with itself and is then reset.
 */
using UnityEngine;
using DG.Tweening;

public class DetectBallTriggering : BroadcasterAndReciever
{

    #region members
    [SerializeField]
    bool _isDetectionActive = true;

    KanchaType _kanchaType;
    #endregion

    private void OnEnable()
    {
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer)
        {
            
            _isDetectionActive = true;
        }

           
        SubscribeToEvents();
    }

    /// <summary>
    /// Left empty so that listeners are added only in OnEnable, once per enable, to match the
    /// removal in OnDisable.
    /// </summary>
    protected override void Start()
    {
        //No need to call SubscribeToEvents here
    }

    protected override void SubscribeToEvents()
    {
        // The lambda is kept in a field so that OnDisable can pass the same delegate to
        // RemoveListener.
        EventSys.OnTurnComplete.AddListener(_onturncompleteAction += () =>
        {
            _isDetectionActive = false;
        });

        EventSys.OnTurnStart.AddListener(_onturnStartAction += () =>
        {
            _isDetectionActive = true;
        });
    }

    void OnTriggerEnter(Collider col)
    {
        if (_isDetectionActive == true)
        {
            // The tag text is parsed into KanchaType, so "goldenkancha" maps to goldenkancha. A
            // tag that names no member makes Enum.Parse throw, and "bomb" parses but matches no
            // case.
            _kanchaType = (KanchaType)(System.Enum.Parse(typeof(KanchaType), col.gameObject.tag));

            switch (_kanchaType)
            {
                case KanchaType.Player:
                    EventSys.OnPlayerKanchaInHole.Invoke();
                    UnitySingleton<GameManagerController>.Instance.StartGame = false;
                    break;

                case KanchaType.kancha:
                    EventSys.OnEnemyKanchaInHole.Invoke(col.gameObject);
                    col.gameObject.GetComponent<EnemyKanchay>().ResetPos();
                    break;

                case KanchaType.goldenkancha:
                    EventSys.OnEnemyKanchaInHole.Invoke(col.gameObject);
                    col.gameObject.GetComponent<EnemyKanchay>().ResetPos();
                    break;
            }

        }
    }
    void OnDisable()
    {
        try
        {
            EventSys.OnTurnComplete.RemoveListener(_onturncompleteAction);
            EventSys.OnTurnStart.RemoveListener(_onturnStartAction);
            // Subtracting a delegate from itself leaves the field null, so the next OnEnable's +=
            // starts from the new lambda alone.
            _onturncompleteAction-=_onturncompleteAction;
             _onturnStartAction -= _onturnStartAction;
        }
        catch (System.Exception exception)
        {
            
        }
       
    }
    UnityEngine.Events.UnityAction _onturnStartAction;
    UnityEngine.Events.UnityAction _onturncompleteAction;

    public enum KanchaType { bomb, goldenkancha, Player, kancha }
}
