/*
 * Keeps two Photon clients in step during a turn-based kancha match. Local EventSys events, such
 * as a kancha call, swipe, hit, pot, missed turn, timeout and match finish, are handled by lambdas
 * that update this client's info window and timer slider. Each lambda then sends a PunRPC so the
 * other client's [PunRPC] methods can mirror the change: starting its own slider, selecting the
 * target, updating the score or taking the turn. The turn is handed over by transferring
 * PhotonView ownership to the other player's ID. Kanchas are sent and matched across the network
 * by the name of their second child (index 1).
 */
using System;
using UnityEngine;

public class MultiplayerController : BroadcasterAndRecieverSingleton<MultiplayerController>
{

    GameInputController _inputController;
    [HideInInspector] public PhotonView PhotonView;
    PlayerKancha _playerKanchaScript;
    /// <summary>
    /// Static, so the values outlive this instance. IsRematch is set when the local player asks for
    /// a rematch, and IsUserWantRematch is set when the opponent's Rematch RPC arrives.
    /// </summary>
    public static bool IsRematch = false;
    public static bool IsUserWantRematch = false;
    /// <summary>
    /// Each handler is kept in a field so that OnDisable can pass the same delegate instance to
    /// RemoveListener. A new lambda would not match and would not be removed.
    /// </summary>
    UnityEngine.Events.UnityAction<string> _onKanchaCallAction = null;

    UnityEngine.Events.UnityAction _onSwipeAction = null;

    UnityEngine.Events.UnityAction<string> _onBallHitByTargetAction = null;

    UnityEngine.Events.UnityAction _onPlayHitSoundAction = null;

    UnityEngine.Events.UnityAction _onTurnFinishAction = null;

    UnityEngine.Events.UnityAction<string> _onBallPotAction = null;

    UnityEngine.Events.UnityAction _onMatchFinishAction = null;

    UnityEngine.Events.UnityAction _onRematchAction = null;

    UnityEngine.Events.UnityAction<string> _onTimeOutAction = null;

    /// <summary>
    /// In a multiplayer game, only the non-master client runs the block below, so that client calls
    /// the first kancha. It starts P1Slider locally and tells the other side to start slider 2. The
    /// rematch listener is added here rather than in SubscribeToEvents.
    /// </summary>
    protected override void Start()
    {
        PhotonView = transform.GetComponent<PhotonView>();
        _inputController = UnitySingleton<GameManagerController>.Instance.InputController;
        _playerKanchaScript = transform.GetComponent<PlayerKancha>();
        EventSys.OnRematch.AddListener(_onRematchAction += () =>
        {
            MultiplayerController.IsRematch = true;
            PhotonView.RPC("Rematch", PhotonTargets.Others);
        });
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer && !PhotonNetwork.isMasterClient)
        {
            UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Tap to Call Kancha for Opponent to Hit.", true);
            UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
            PhotonView.RPC("StartTimerRpc", PhotonTargets.Others, 2);
        }
    }

    [PunRPC]
    void StartTimerRpc(int slider)
    {
        // 1 selects P1Slider and any other value selects P2Slider. Start sends 2, so the receiver
        // runs the opponent's slider.
        if (slider == 1)
        {
            UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
        }
        else
        {
            UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);

        }

    }
    private void OnEnable()
    {
        SubscribeToEvents();
    }


    protected override void SubscribeToEvents()
    {
        //on kancha call
        EventSys.OnKanchaCall.AddListener(_onKanchaCallAction += (targetkancha) =>
        {

            // Ownership goes to the first player whose ID differs from the local one, which in a
            // two-player room is the opponent. If there is no other player, nothing is transferred
            // and OnTurnPass is not raised.
            foreach (var player in PhotonNetwork.playerList)
            {
                if (player.ID != PhotonNetwork.player.ID)
                {
                    PhotonView.TransferOwnership(player.ID);
                    EventSys.OnTurnPass.Invoke(player.ID);
                    break;
                }
            }

            EventSys.OnTurnComplete.Invoke();
            EventSys.OnTimerStop.Invoke();
            // After calling, this client only waits: its timer switches to P2Slider and input is
            // turned off. The target is resolved locally and then sent by name to
            // SelectTargetKancha on the other side.
            UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);
            _inputController.InputDisbaled = true;

            UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Play Your Turn.", false);

            var _target = this.FindTargetKancha(targetkancha);
            EventSys.OnTimeOutKanchaSelection.Invoke(_target);
            // Clears the first-hit flag before the opponent's shot, in the same way as
            // SelectTargetKancha does on the receiving side.
            _playerKanchaScript.BallHitFirstWithTarget = false;
            PhotonView.RPC("SelectTargetKancha", PhotonTargets.Others, targetkancha);
        
        });
        
        //on swipe
        EventSys.OnSwipe.AddListener(_onSwipeAction += () =>
        {

            // Relayed only in multiplayer mode. The receiver's OnSwipeRpc stops its timer, resets
            // effects and plays the swipe sound.
            if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
            {
                UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow(null, false);
                EventSys.OnTimerStop.Invoke();
                PhotonView.RPC("OnSwipeRpc", PhotonTargets.Others);
            }
        });

        //ball hit by target
        EventSys.OnBallHitByTarget.AddListener(_onBallHitByTargetAction += (kanchaname) =>
        {
            if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
            {
                // The shooter's P1 timer restarts. OnBallHitTargetRpc makes the other side start
                // P2Slider and record which kancha was hit.
                UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
                PhotonView.RPC("OnBallHitTargetRpc", PhotonTargets.Others, kanchaname);
            }
        });

        //play sound
        EventSys.PlayHitSound.AddListener(_onPlayHitSoundAction += () =>
        {
            // Sent with no game-type check, unlike the swipe and hit handlers.
            PhotonView.RPC("PlayHitSound", PhotonTargets.Others);
        });

        //on turn finish
        EventSys.OnTurnFinish.AddListener(_onTurnFinishAction += () =>
        {

            // After a finished turn, the shooter gets the prompt to call a kancha for the
            // opponent. OnBallMissRpc puts the other side into the waiting state.
            UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Tap to Call Kancha for Opponent to Hit.", true);
            UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);

            PhotonView.RPC("OnBallMissRpc", PhotonTargets.Others);
            
        });

        
        //on ball pot
        EventSys.OnBallPot.AddListener(_onBallPotAction += (targetkancha) =>
        {
            if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
            {
                EventSys.OnTurnComplete.Invoke();
                UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Wait for Kancha to be Called by the Opponent", true);
                UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);
                EventSys.OnResetGameEffect.Invoke();
                // Sends the local ShowPointsP1 text as the score string. The receiver passes it
                // unchanged to OnScoreUpdate and hides the potted kancha by name.
                PhotonView.RPC("OnBallPotRpc", PhotonTargets.Others, UnitySingleton<MultiplayerManager>.Instance.ShowPointsP1.text, targetkancha);
            }
        });

        //on match finish
        EventSys.OnMatchFinish.AddListener(_onMatchFinishAction += () =>
          {
              // PhotonTargets.All also runs OnMatchFinish on this client, so both ends go through
              // the same finish steps.
              PhotonView.RPC("OnMatchFinish", PhotonTargets.All);        
          });

        //on time out 
        EventSys.OnTimeOut.AddListener(_onTimeOutAction += (value) =>
        {
            // Stays 0 if no other player is in the list, and 0 is then passed to OnTurnPass and
            // TransferOwnership.
            var _player = 0;
            EventSys.OnResetGameEffect.Invoke();
            foreach (var player in PhotonNetwork.playerList)
            {
                if (player.ID != PhotonNetwork.player.ID)
                {
                    _player = player.ID;
                    break;
                }
            }

            EventSys.OnTurnPass.Invoke(_player);
            PhotonView.TransferOwnership(_player);
            EventSys.OnTurnComplete.Invoke();
            UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Waiting For Player...", true);
            // The timed-out client gives up the turn. The opponent's OnForceKanchaSelection then
            // picks a random kancha and sends it back through SendKanchaSelection.
            PhotonView.RPC("OnForceKanchaSelection", PhotonTargets.Others);
        });
    }


    [PunRPC]
    void PlayHitSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.TagetKanchaHitSound, 1);
    }
    [PunRPC]
    void OnForceKanchaSelection()
    {

       

            
        EventSys.OnTurnStart.Invoke();
        var kancha = _inputController.SelectionRandomKanchaOnTimeOut();
        // The selected object is the kancha's child at index 1, the same child whose name
        // FindTargetKancha matches.
        EventSys.OnTargetKanchaSelected.Invoke(kancha.transform.GetChild(1).gameObject);
        PhotonView.RPC("SendKanchaSelection", PhotonTargets.Others, kancha.transform.GetChild(1).name);
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Play Your Turn", false);
    }

    [PunRPC]
    void SendKanchaSelection(string targetkancha)
    {
        // Applies the kancha the opponent picked at random and starts the opponent's slider here.
        EventSys.OnTimeOutKanchaSelection.Invoke(this.FindTargetKancha(targetkancha));
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);
    }
    [PunRPC]
    void OnSwipeRpc()
    {
        EventSys.OnTimerStop.Invoke();
        EventSys.OnResetGameEffect.Invoke();
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.swipeSound, 1);
    }
    [PunRPC]
    void OnMatchFinish()
    {
        EventSys.OnResetGameEffect.Invoke();
        // Reached on both clients because OnMatchFinish is sent to All. The false argument is
        // passed to MultiplayerManager as it stands.
        UnitySingleton<MultiplayerManager>.Instance.OnMatchFinish(false);
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Tap to Call Kancha for Opponent to Hit.", false);
        EventSys.OnTimerStop.Invoke();
        SingletoneBehaviour<AudioManager>.Instance.stopSingle();
    }
    [PunRPC]
    void OnBallHitTargetRpc(string Name)
    {
        // Receiver side of a hit: the opponent's slider runs here, and the player script records
        // the hit kancha's root, the parent of the named child.
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);
        _playerKanchaScript.BallHitFirstWithTarget = true;
        var target = this.FindTargetKancha(Name);
        _playerKanchaScript.target = target.transform.parent.gameObject;
    }

    [PunRPC]
    void OnBallMissRpc()
    {
        EventSys.OnBallMissed.Invoke();
        EventSys.OnTurnComplete.Invoke();
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Wait for Kancha to be Called by the Opponent", true);
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P2Slider);
    }

    [PunRPC]
    void OnBallPotRpc(string score, string targetkancha)
    {
        var target = this.FindTargetKancha(targetkancha);
        // A missing name gives null here and skips the hide step, but the score and turn changes
        // below still run.
        if (target != null)
            target.transform.parent.gameObject.SetActive(false);

        EventSys.OnScoreUpdate.Invoke(score);
        EventSys.OnTurnStart.Invoke();
        // Clears the moving-kancha count and sets StartGame so this client starts its turn from a
        // stopped board before it is prompted to call.
        UnitySingleton<GameManagerController>.Instance.MovingKanchaCount = 0;
        UnitySingleton<GameManagerController>.Instance.StartGame = true;
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Tap to Call Kancha for Opponent to Hit.", true);
        UnitySingleton<GameManagerController>.Instance.scoreUpEffect();
    }

    [PunRPC]
    void SelectTargetKancha(string target)
    {
        _playerKanchaScript.BallHitFirstWithTarget = false;
        // The kancha list is scanned for the sent name. On the first match, any selection routine
        // already running is stopped before the TargetKanchaSelected coroutine starts on the input
        // controller. The steps after the loop run whether or not a match was found.
        foreach (var kancha in UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList)
        {
            if (kancha.transform.GetChild(1).name == target)
            {
                var _target = FindTargetKancha(target);
                EventSys.OnTargetKanchaSelected.Invoke(_target);
                _inputController.StopKanchaSelectionAlreadyRunning();
                _inputController.StartCoroutine(_inputController.TargetKanchaSelected(kancha.transform.GetChild(1).gameObject));
                break;
            }
        }
        EventSys.OnTimerStop.Invoke();
        UnitySingleton<MultiplayerManager>.Instance.StartTimer(UnitySingleton<MultiplayerManager>.Instance.P1Slider);
        _inputController.InputDisbaled = true;
        EventSys.OnTurnStart.Invoke();
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Play Your Turn.", true);
     
    }
 
    /// <summary>
    /// Linear search in spawner order, returning the first kancha whose second child has the given
    /// name, or null if none matches. With duplicate names, the earliest entry wins.
    /// </summary>
    GameObject FindTargetKancha(string kanchaName)
    {
        foreach (var kancha in UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList)
        {
            if (kanchaName == kancha.transform.GetChild(1).name)
            {
                return kancha.transform.GetChild(1).gameObject;
            }
        }
        return null;
    }
    [PunRPC]
    void Rematch()
    {
        MultiplayerController.IsUserWantRematch = true;
        UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Opponent wants to Rematch", true);
        // Only the player who asked first reaches OnStartRematch here. For example, A asks and
        // sets IsRematch, but on B the flag is still false. Later B asks and messages A, and A now
        // sees its own IsRematch as true.
        if (MultiplayerController.IsRematch)
        {
            EventSys.OnStartRematch.Invoke();
        }


    }
    void OnDisable()
    {
        try
        {
            // Removes each handler added in SubscribeToEvents by its stored delegate, then nulls
            // the fields so the next OnEnable's += builds fresh delegates. Any exception during
            // removal is caught and discarded.
            EventSys.OnKanchaCall.RemoveListener(_onKanchaCallAction);
            EventSys.OnSwipe.RemoveListener(_onSwipeAction);
            EventSys.OnBallHitByTarget.RemoveListener(_onBallHitByTargetAction);
            EventSys.PlayHitSound.RemoveListener(_onPlayHitSoundAction);
            EventSys.OnTurnFinish.RemoveListener(_onTurnFinishAction);
            EventSys.OnBallPot.RemoveListener(_onBallPotAction);
            EventSys.OnMatchFinish.RemoveListener(_onMatchFinishAction);
            EventSys.OnTimeOut.RemoveListener(_onTimeOutAction);

            _onKanchaCallAction = null;

            _onSwipeAction = null;

            _onBallHitByTargetAction = null;

            _onPlayHitSoundAction = null;

            _onTurnFinishAction = null;

            _onBallPotAction = null;

            _onMatchFinishAction = null;

            _onTimeOutAction = null;
        }
        catch (Exception)
        {
        }

    }
}
