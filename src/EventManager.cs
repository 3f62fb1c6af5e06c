using System;
using UnityEngine;
using UnityEngine.Events;



/// <summary>
/// Single persistent hub of UnityEvents that game parts invoke and subscribe to instead of
/// referencing each other directly.
/// </summary>
public class EventManager : BroadcasterAndRecieverSingletonPersistent<EventManager>
{
    #region Kancha&GameState Events
    /// <summary>
    /// Concrete subclasses are needed because Unity cannot serialize generic UnityEvent&lt;T&gt;
    /// fields, so these let typed events show in the Inspector.
    /// </summary>
    [Serializable]
    public class GameObjectEvent : UnityEvent<GameObject> { }

    [Serializable]
    public class StringUnityEvent : UnityEvent<string> { }

    [Serializable]
    public class IntegerUnityEvent: UnityEvent<int> { }

    [Serializable]
    public class BoolUnityEvent : UnityEvent<bool> { }

    [Serializable]
    public class Vector3UnityEvent : UnityEvent<Vector3> { }

    /// <summary>
    /// Serialized events can be wired in the Inspector; listeners added in code stack on top of
    /// those persistent ones.
    /// </summary>
    public UnityEvent OnSwipe;
    
    /// <summary>
    /// Carries the marble chosen as the target for the current shot.
    /// </summary>
    public GameObjectEvent OnTargetKanchaSelected;

    public UnityEvent OnPlayerKanchaInHole;

    /// <summary>
    /// Passes the marble that fell, so listeners know which one to handle; the hole trigger resets
    /// its position right after invoking this.
    /// </summary>
    public GameObjectEvent OnEnemyKanchaInHole;

    public UnityEvent OnPlayerWantToStopEnemyKanchas;

    public StringUnityEvent OnBallHitByTarget;
    
    public UnityEvent OnBallMissed;

    public StringUnityEvent OnBallPot;

    public UnityEvent OnGameResume;

    public UnityEvent OnGameOver;

    public UnityEvent OnGameStart;
    
    public UnityEvent OnGamePause;  

    public UnityEvent OnLevelStart;

    public UnityEvent OnLevelFailed;

    public UnityEvent OnLevelCompleted;

    public  UnityEvent OnMagicPowerUpActivate;
    
    public UnityEvent OnMagicPowerUpDeactivate;
    
    public StringUnityEvent OnPowerUpSeleted;

    public UnityEvent OnPowerUpEnd;

    public UnityEvent UpdatePowerUpStatus;

    public StringUnityEvent OnKanchaCall;

    public UnityEvent OnTurnFinish;

    public UnityEvent OnTurnComplete;

    public UnityEvent OnTurnStart;

    /// <summary>
    /// The integer argument is supplied by whoever passes the turn; its meaning is set by the
    /// sender.
    /// </summary>
    public IntegerUnityEvent OnTurnPass;

    public StringUnityEvent OnScoreUpdate;

    public UnityEvent OnMatchFinish;

    public UnityEvent OnRematch;
    
    public UnityEvent OnResetGameEffect;

    public StringUnityEvent OnTimeOut;

    public UnityEvent OnTimerStop;

    public GameObjectEvent OnTimeOutKanchaSelection;

    public UnityEvent OnStartRematch;

    public UnityEvent OnLeftRoom;

    public StringUnityEvent OnLoadKanchay;

    public UnityEvent PlayHitSound;

    /// <summary>
    /// Receives the striker's world position at the moment it first hits the target marble.
    /// </summary>
    public Vector3UnityEvent PlayStrikeEffect;

    /// <summary>
    /// Boolean argument is chosen by the sender; listeners must read it the same way the sender
    /// sets it.
    /// </summary>
    public BoolUnityEvent OnPlayerDisconnected;

    public UnityEvent OnCloseAllWindows;
    #endregion

    #region Exit
    public UnityEvent OnExit;
    #endregion

    #region Music
    public UnityEvent OnClickSound;
    #endregion



    #region Ads
    public UnityEvent OnShowRewardAd;
    public UnityEvent OnRewardedAdSucessfull;
    public UnityEvent OnShowInterstitialAd;
    public UnityEvent OnShowBannerAd;
    #endregion

    #region InAppPurchase
    public UnityEvent OnInterstitialOpened;
    public UnityEvent OnInterstitialClosed;
    public StringUnityEvent OnPurchaseSuccessEvent;
    #endregion


    #region FbLogin
    /// <summary>
    /// Hidden fields are never wired in the Inspector, so all their listeners must be added from
    /// code.
    /// </summary>
    [HideInInspector]
    public FreindsEvent OnUpdateFacebookFriends;

    [HideInInspector]
    public UnityEvent OnFbLoginSuccess;

    [HideInInspector]
    public UnityEvent OnSignCall;

    public UnityEvent OnFbLoginFailed;
    #endregion

    #region ImageEvents
    /// <summary>
    /// Event for updating profile pic, name and score
    /// </summary>
    [HideInInspector]
    public UpdatePlayerInfo OnUpdatePlayerInfo;
	/// <summary>
	/// Event for updating profile pic
	/// </summary>
	[HideInInspector]
	public SpriteEvent OnUpdateProfilePic;
		
	[HideInInspector]
	public UnityEvent OnChallenegeCancel;

	[HideInInspector]
	public PlayerEvent OnChallenegeSent;

    /// <summary>
    /// Event for downloading profile pic
    /// </summary>
    [HideInInspector]
    public DownloadSpriteEvent OnDownloadProfilePic;

    #endregion
    #region FriendsImage
    [HideInInspector]
    public UnityEvent OnOnlineFriendsStatusUpdated;
    #endregion
    #region FireBase
    /// <summary>
    /// Called when sign in is complete
    /// </summary>
    [HideInInspector]
    public UnityEvent OnSigninComplete;

    /// <summary>
    /// called when login call is received
    /// </summary>
    public UnityEvent OnLoginCallEvent;
    /// <summary>
    /// called when login fails
    /// </summary>
    public UnityEvent OnLoginFailedEvent;

    /// <summary>
    /// Create New User Success 
    /// </summary>
    public UnityEvent OnNewUserCreatedEvent;
    /// <summary>
    /// Called when the user already exists
    /// </summary>
    public UnityEvent OnUserAlreadyExistEvent;
    /// <summary>
    /// Called when updating user stat fails
    /// </summary>
    public UnityEvent OnUpdateStatFailedEvent;
    /// <summary>
    /// Called when updating user stat succeeds
    /// </summary>
    public UnityEvent OnUpdateStatSucessEvent;
    /// <summary>
    /// Raised to request a leaderboard load; the ready, empty and failed events below report the
    /// outcome.
    /// </summary>
    public UnityEvent OnLeaderboardCallEvent;
    /// <summary>
    /// Called when received leaderboard ,but get 0 users
    /// </summary>
    public UnityEvent OnLeaderboardEmptyEvent;
    /// <summary>
    /// Leaderboard recieving logic call fails
    /// </summary>
    public UnityEvent OnLeaderboardFailedToLoadEvent;
    /// <summary>
    /// Leaderboard is already downloaded ||loaded and ready to get displayed
    /// </summary>
    public UnityEvent OnLeaderboardReadyToShow;
    /// <summary>
    /// Typed variant that carries the loaded data, alongside the argument-less ready event above.
    /// </summary>
    public LeaderboardIsReadyEvent OnLeaderboardReadyEvent;


    /// <summary>
    /// Save user custom data call event to call save userCustomData call
    /// </summary>
    public SaveUserCustomDatacallEvent OnSaveUserCustomDataCallEvent;
    /// <summary>
    /// get userCustomData call Event to call getUserCustomData
    /// </summary>
    public GetUserCustomDatacallEvent OnGetUserCustomDataCallEvent;


    /// <summary>
    /// Called when saving custom userdata sucess
    /// </summary>
    public UnityEvent OnUserCustomDataSendSuccesEvent;
    /// <summary>
    /// Called when saving customuserData fails
    /// </summary>
    public UnityEvent OnUserCustomDataSendFailedEvent;

    /// <summary>
    /// Carries the received custom data; the empty event covers a user with nothing stored.
    /// </summary>
    public GetUserCustomDataRecievingSuccesEvent OnGetUserCustomDataRecievingSuccesEvent;
    public UnityEvent OnUserCustomDataRecievingFailedEvent;
    /// <summary>
    /// Called when user has no custom data added
    /// </summary>
    public UnityEvent OnUserCustomDataEmptyEvent;

    #endregion
    /// <summary>
    /// Update stat called to update stat
    /// </summary>
    public UpdateUserStatEvent OnUpdateUserStatEvent;


    #region Photon
    /// <summary>
    /// Photon room flow: waiting for an opponent, room filled, and a remote player connected.
    /// </summary>
    public UnityEvent OnWaitingForPlayerToJoinRoom;
    public UnityEvent OnRoomReady;
    public UnityEvent OnPhotonPlayerConnected;
    #endregion
}
