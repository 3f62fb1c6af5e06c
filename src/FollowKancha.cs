/*
 * Makes this object follow the chosen target marble each frame, and returns it to where it started
 * once the shot is settled. Start records that starting point. A target selection or a timeout
 * selection stores the marble's transform and starts the follow loop. A hit, miss, pot, level
 * start, game over or effect reset stops every coroutine, moves the object back and clears the
 * target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class FollowKancha : BroadcasterAndReciever
{
    //Player
    [HideInInspector]
    private Transform _kancha;
    /// <summary>
    /// Position recorded in Start; the object goes back here whenever following stops.
    /// </summary>
    private Vector3 _selectionPosition;

    //Event Actions
    UnityAction<string> _onBallHitByTargetAction;
    UnityAction _onBallMissAction;
    UnityAction<string> _onBallPotAction;
    UnityAction _onLevelStartAction;
    UnityAction _onGameOverAction;
    UnityAction _onResetGameEffectAction;
    UnityAction<GameObject> _onTargetKanchaSelectedAction;
    UnityAction<GameObject> _onTimeOutKanchaSelectionAction;

    #region MonoBehaviour Callbacks

    protected override void Start()
    {
        base.Start();
        _selectionPosition = transform.position;
    }

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();

        EventSys.OnTargetKanchaSelected.AddListener(_onTargetKanchaSelectedAction += (GameObject gameobject) =>
        {
            _kancha = gameobject.transform;
            StartFollowSelection();
        });

        EventSys.OnTimeOutKanchaSelection.AddListener(_onTimeOutKanchaSelectionAction += (GameObject gameobject) =>
        {
            _kancha = gameobject.transform;
            StartFollowSelection();
        });

        EventSys.OnBallHitByTarget.AddListener(_onBallHitByTargetAction += (string value) =>
        {
            StopCoroutine();
        });

        EventSys.OnBallMissed.AddListener(_onBallMissAction += StopCoroutine);

        // Does the same work as the private StopCoroutine method, written inline.
        EventSys.OnBallPot.AddListener(_onBallPotAction += (string value) =>
        {
            StopAllCoroutines();
            transform.position = _selectionPosition;
            _kancha = null;
        });
        EventSys.OnLevelStart.AddListener(_onLevelStartAction += StopCoroutine);
        EventSys.OnGameOver.AddListener(_onGameOverAction += StopCoroutine);
        EventSys.OnResetGameEffect.AddListener(_onResetGameEffectAction += StopCoroutine);
    }

    #endregion

    private void StartFollowSelection()
    {
        StartCoroutine(followKancha());
    }

    /// <summary>
    /// Copies the target's position once per frame; the loop ends when _kancha is set to null.
    /// </summary>
    private IEnumerator followKancha()
    {
        while (_kancha != null)
        {
            transform.position = _kancha.position;
            yield return new WaitForEndOfFrame();
        }
    }

    /// <summary>
    /// This private, parameterless method is separate from MonoBehaviour.StopCoroutine: it stops
    /// all coroutines, moves the object back and drops the target.
    /// </summary>
    private void StopCoroutine()
    {
        StopAllCoroutines();
        transform.position = _selectionPosition;
        _kancha = null;
    }
}
