/*
 * Runs the multiplayer match around the game scene. Start shows the multiplayer HUD and loader and
 * gets the player into a Photon room: the invited room, or a random one in Random mode. Handlers
 * from SubscribeToEvents start a 30-second opponent wait, cancel it when the room is ready, and
 * end the match on a disconnect. OnMatchFinish reads the score texts to pick the winner, pays the
 * bet and opens the result window, from which ReMatch starts another round. One turn-timer
 * coroutine fills a player's slider and then signals a timeout.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerManager : BroadcasterAndRecieverSingleton<MultiplayerManager>
{
    public bool IsInviting;
    public GameObject Loader;
    public GameObject Hud;
    public GameObject MatchFinishWindow;
    public GameObject MultiplayerHud;
    public GameObject InfoWindow;

    [Header("Button")]
    public Button RematchBtn;

    [Header("Text")]
    public Text P1Name;
    public Text P2Name;
    /// <summary>
    /// Win tallies shown as "P1 - P2"; CheckWinner adds one to exactly one of them per finished
    /// match.
    /// </summary>
    public int P1Wins;
    public int P2Wins;

    /// <summary>
    /// The stake: credited on a win and shown in Betcoins.
    /// </summary>
    private const int BetCoins = 20;

    public Text ShowPointsP1;
    public Text ShowPointsP2;
    public Text Betcoins;
    public Text MatchStatus;
    public Text ShowCoinsStatus;
    public Text WinsStatus;
    public GameObject DhoolMatchWin;
    public GameObject MatchWinImage;
    public GameObject MatchLoseImage;
    public AudioClip DhoolSound;
    public GameObject alert_coins_panel;

    [Header("Turn Timer")]
    public Image P1Slider;
    public Image P2Slider;
    public float MaxTime;
    /// <summary>
    /// Current fill of the running timer slider; Timer's end and StopTimer both put it back to 0.
    /// </summary>
    float time;
    /// <summary>
    /// Makes the clock sound start only once per turn.
    /// </summary>
    bool _isTimeShort;
    public GameObject Timeout;


    /// <summary>
    /// Handle of the WaitingForPlayer coroutine, null when none runs, so the connect handler never
    /// starts a second one.
    /// </summary>
    private Coroutine _waitingForPlayerRoutine;
    /// <summary>
    /// Set when the room is ready; StartRoutinInBg reports a lost opponent only after this.
    /// </summary>
    bool _isMatchStarted;

    void Awake()
    {
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            PlayFabManager.Stats.firstTimePlay = true;
            PlayFabManager.SaveToPlayerPref(true);
        }
    }

    protected override void Start()
    {
        base.Start();
        // Start Game
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            Hud.SetActive(false);
            MultiplayerHud.SetActive(true);
            Loader.SetActive(true);
            P1Slider.fillAmount = 1f;
            P2Slider.fillAmount = 1f;

            // An invite join is used up here, because the flag is cleared first. The invited room
            // is joined at once when already in the lobby; otherwise it is joined after connecting
            // and/or reaching the lobby.
            if (MultiplayerLoginSystem.IsClientJoinRommThroughInvite)
            {
                MultiplayerLoginSystem.IsClientJoinRommThroughInvite = false;
                if (PhotonNetwork.connected)
                {
                    if (PhotonNetwork.insideLobby)
                    {
                        PhotonNetworkController._instance.JoinRoom(MultiplayerLoginSystem.Instance.InviteRoomId);
                    }
                    else
                    {
                        StartCoroutine(WaitUntilJoinLoby());
                    }
                }
                else
                {
                    PhotonNetwork.ConnectUsingSettings(PhotonNetworkController._instance.GameVersion);
                    StartCoroutine(WaitUntilJoinLoby());
                }
            }
            else
            {
                // Without an invite, only Random mode joins a room here; other modes do nothing in
                // this method.
                if (Singleton.Gamemode == Singleton.GameMode.Random)
                {
                    if (PhotonNetwork.connected)
                    {
                        PhotonNetworkController._instance.JoinOrCreateRoom();
                    }
                    else
                    {
                        // No connect call is made on this path; the coroutine only waits until the
                        // client is inside a lobby.
                        StartCoroutine(WaitUntilConnectAndJoinLobyForRandom());
                    }
                }
            }
        }
        else
        {
            // SingleMatch            
            Hud.SetActive(true);
            MultiplayerHud.SetActive(false);
        }
    }

    IEnumerator WaitUntilConnectAndJoinLobyForRandom()
    {
        // WaitUntil checks once per frame and has no timeout, so this waits as long as the lobby
        // is not reached.
        yield return new WaitUntil(() => PhotonNetwork.insideLobby);
        PhotonNetworkController._instance.JoinOrCreateRoom();
    }

    IEnumerator WaitUntilJoinLoby()
    {
        // Same lobby wait, then joins the room named by the invite.
        yield return new WaitUntil(() => PhotonNetwork.insideLobby);
        PhotonNetworkController._instance.JoinRoom(MultiplayerLoginSystem.Instance.InviteRoomId);
    }

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        // Match Events
        EventSys.OnPhotonPlayerConnected.AddListener(() =>
        {
            // Repeated connect events don't stack 30-second waits.
            if (_waitingForPlayerRoutine == null)
            {
                _waitingForPlayerRoutine = StartCoroutine(WaitingForPlayer());
            }
        }
        );

        EventSys.OnWaitingForPlayerToJoinRoom.AddListener(() =>
        {
            if (_waitingForPlayerRoutine != null)
            {
                StopCoroutine(_waitingForPlayerRoutine);
                _waitingForPlayerRoutine = null;
            }

            Loader.SetActive(false);
        });

        // Cancels the opponent wait, marks the match as started so a resume can detect a lost
        // opponent, and zeroes the scores.
        EventSys.OnRoomReady.AddListener(() =>
        {
            if (_waitingForPlayerRoutine != null)
            {
                StopCoroutine(_waitingForPlayerRoutine);
                _waitingForPlayerRoutine = null;
            }
            Loader.SetActive(false);
            _isMatchStarted = true;
            SettingUpMatch();
        }
        );

        EventSys.OnScoreUpdate.AddListener(UpdateP2Points);

        EventSys.OnTimerStop.AddListener(StopTimer);

        EventSys.OnPlayerDisconnected.AddListener((bool wasInBg) =>
        {
            SingletoneBehaviour<AudioManager>.Instance.stopSingle();
            if (!MatchFinishWindow.activeInHierarchy)
            {
                // wasInBg true comes from StartRoutinInBg, when this player was away, so the local
                // score becomes -1 and the opponent wins. Otherwise the opponent's score becomes
                // -1, e.g. 2 vs -1 is a win.
                if (!wasInBg)
                {
                    ShowPointsP2.text = "-1";
                }
                else
                {
                    ShowPointsP1.text = "-1";
                }
                OnMatchFinish(wasInBg);
                RematchBtn.interactable = false;

                if (PhotonNetwork.inRoom)
                {
                    PhotonNetwork.LeaveRoom();
                }
            }
            else
            {
                // The result window is already open, so the match is already scored; only a notice
                // is shown.
                ShowInfoWindow("Opponent Not Available", true);
                RematchBtn.interactable = false;

                if (PhotonNetwork.inRoom)
                {
                    PhotonNetwork.LeaveRoom();
                }
            }
        }
        );
        EventSys.OnStartRematch.AddListener(() =>
        {
            MultiplayerController.IsRematch = false;
            MultiplayerController.IsUserWantRematch = false;
            Singleton.Instance.DeductCoins();
            PlayFabManager.SaveToPlayerPref(true);
            MatchFinishWindow.SetActive(false);
            // InputDisbaled picks who moves first: the local player either waits on the opponent's
            // slider or takes the turn on its own.
            if (GameManagerController.Instance.InputController.InputDisbaled)
            {
                StartTimer(P2Slider);
                ShowInfoWindow("Wait for Kancha to be Called by the Opponent", true);
            }
            else
            {
                GameManagerController.Instance.StartGame = true;
                GameManagerController.Instance.MovingKanchaCount = 0;
                StartTimer(P1Slider);
                ShowInfoWindow("Tap to Call Kancha for Opponent to Hit", true);
            }
        }
        );
    }

    /// <summary>
    /// Holds the opponent's score as text, which CheckWinner parses with int.Parse, so it must be
    /// an integer string.
    /// </summary>
    void UpdateP2Points(string points)
    {
        ShowPointsP2.text = points;
    }

    /// <summary>
    /// Zeroes both score texts and shows the stake; also called when a match ends, after the result
    /// has been read.
    /// </summary>
    void SettingUpMatch()
    {
        ShowPointsP1.text = "0";
        ShowPointsP2.text = "0";
        Betcoins.text = BetCoins.ToString();
    }

    public void OnMatchFinish(bool inBG)
    {
        // Hides the first pooled player piece when the pool array is set.
        if(GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay != null)
        GameManagerController.Instance.Kanchayspawner.kanchaypool.playerKanchay[0].SetActive(false);
        StopTimer();
        RematchBtn.interactable = true;
        // Order matters: CheckWinner must read the score texts before SettingUpMatch below resets
        // them to 0.
        MatchStatus.text = CheckWinner();
        // The status text is filled but hidden; the win or lose image shows the result instead.
        MatchStatus.gameObject.SetActive(false);
        ShowCoinsStatus.text = PlayFabManager.Stats.coins.ToString();
        WinsStatus.text = P1Wins + " - " + P2Wins;
        MatchFinishWindow.SetActive(true);
        SettingUpMatch();
    }

    /// <summary>
    /// Only a strictly higher local score wins, so a tie counts as a loss. For example, 3 vs 3 adds
    /// to P2Wins and returns the lose text, while 4 vs 3 credits BetCoins (20), saves and plays
    /// this object's AudioSource.
    /// </summary>
    string CheckWinner()
    {
        if (int.Parse(ShowPointsP1.text) > int.Parse(ShowPointsP2.text))
        {
            P1Wins++;
            Singleton.Instance.UpdateCoins(BetCoins);
            PlayFabManager.SaveToPlayerPref(true);
            MatchWinImage.SetActive(true);
            MatchLoseImage.SetActive(false);
            DhoolMatchWin.SetActive(true);
            GetComponent<AudioSource>().Play();
            return "You Win!";
        }
        else
        {
            P2Wins++;
            MatchWinImage.SetActive(false);
            MatchLoseImage.SetActive(true);
            DhoolMatchWin.SetActive(false);
            return "You Loose!";
        }
    }

    public void ReMatch()
    {
        GetComponent<AudioSource>().Stop();
        // Needs both enough coins and a live connection.
        if (Singleton.Instance.checkCoinAvailability() && PhotonNetwork.connected)
        {
            RematchBtn.interactable = false;
            EventSys.OnRematch.Invoke();
            // If the opponent has already asked (IsUserWantRematch), the rematch starts right
            // away; otherwise only the request is sent from here.
            if (MultiplayerController.IsUserWantRematch)
            {
                EventSys.OnStartRematch.Invoke();
            }
        }
        else
        {
            // Reached when coins are short or the connection is lost. In both cases the player is
            // disconnected, and the message names the cause.
            PhotonNetworkController.Disconnect();
            alert_coins_panel.transform.Find("info").gameObject.GetComponent<Text>().text = Singleton.Instance.checkCoinAvailability() ? "Connection lost" : "You do not have enough coins";
            alert_coins_panel.SetActive(true);
        }
    }

    public void ShowInfoWindow(string message, bool active)
    {
        // The message goes into the Text on the window's first child.
        InfoWindow.transform.GetChild(0).GetComponent<Text>().text = message;
        InfoWindow.SetActive(active);
    }

    // Turn Timer
    public void StartTimer(Image slider)
    {
        // StopTimer runs first so only one timer coroutine lives, which also ends any other
        // coroutine on this behaviour.
        StopTimer();
        StartCoroutine(Timer(slider));
    }

    IEnumerator Timer(Image slider)
    {
        // Unity clamps fillAmount to at most 1. Each step adds deltaTime/20, so the loop exits
        // once time passes 1, after about 20 seconds.
        while (time <= slider.fillAmount)
        {
            time += Time.deltaTime / 20f;
            slider.fillAmount = time;

            // Crosses half at about 10 seconds, when the clock sound starts once.
            if (!_isTimeShort && slider.fillAmount > 0.5f)
            {
                _isTimeShort = true;
                SingletoneBehaviour<AudioManager>.Instance.PlaySingleClock(SingletoneBehaviour<AudioManager>.Instance.clocksound, 1.0f);
            }

            yield return new WaitForFixedUpdate();
        }

        // The time ran out, so it resets the sliders and clock state as StopTimer does, then plays
        // the timeout sound.
        time = 0;
        P1Slider.fillAmount = 1f;
        P2Slider.fillAmount = 1f;
        _isTimeShort = false;
        SingletoneBehaviour<AudioManager>.Instance.stopExtraSFx(SingletoneBehaviour<AudioManager>.Instance.ClockSource);
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.timeoutSound, 1.0f);
        // Matched by name: the local slider raises OnTimeOut with that name, and the opponent's
        // slider raises OnResetGameEffect.
        if (slider.name == P1Slider.name)
        {
            EventSys.OnTimeOut.Invoke(slider.name);
        }
        else
        {
            EventSys.OnResetGameEffect.Invoke();
        }
    }

    void StopTimer()
    {
        // This stops every coroutine on this behaviour, including WaitingForPlayer and the lobby
        // waits from Start; the wait's handle is cleared so a later connect event starts it again.
        StopAllCoroutines();
        _waitingForPlayerRoutine = null;
        time = 0;
        P1Slider.fillAmount = 1f;
        P2Slider.fillAmount = 1f;
        _isTimeShort = false;
        SingletoneBehaviour<AudioManager>.Instance.stopExtraSFx(SingletoneBehaviour<AudioManager>.Instance.ClockSource);
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            // Only on resume, not on pause, does it check a second later whether the opponent is
            // still in the room.
            if (!pauseStatus)
            {
                StartCoroutine(StartRoutinInBg());

            }
        }
    }
    IEnumerator StartRoutinInBg()
    {
        yield return new WaitForSeconds(1f);

        // Only once a match has begun: alone in the room before that, the player is still waiting.
        if (_isMatchStarted && PhotonNetwork.otherPlayers.Length == 0)
        {
            EventSys.OnPlayerDisconnected.Invoke(true);
        }
    }

    IEnumerator WaitingForPlayer()
    {
        // If no room-ready or waiting event cancels it within 30 seconds, the timeout panel
        // appears.
        yield return new WaitForSeconds(30f);

        Timeout.SetActive(true);
    }

    public void AcceptInvite()
    {
        // Leaves any current room, then sets the invite flag so that Start joins the invited room
        // instead of a random one.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }
        MultiplayerLoginSystem.IsClientJoinRommThroughInvite = true;
        Singleton.Instance.Type = Singleton.GameType.Multiplayer;
        ChatManager.Instance.InviteAccepted();

    }

    // Decline invitation
    public void DeclineInvite()
    {
        ChatManager.Instance.DeclineInvitation();
    }
}
