/*
 * Logs the player into PlayFab and wraps PlayFab client calls for statistics, leaderboards, user
 * data, display name and the Photon token. Start picks a login path by platform: on iPhone, Game
 * Center authentication feeds LoginWithGameCenter, and elsewhere the device id is used as a custom
 * id. Either successful login sets _isLogin, and the stat, leaderboard and user-data methods send
 * nothing until it is set. All calls are asynchronous, and results come back only as EventSys
 * events and through the fields behind the read-only properties.
 */
using System.Collections.Generic;
using PlayFab.ClientModels;
using PlayFab;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;

/// <summary>
/// This is main Managage Of our online services which include PlayFab and Photon as well
/// Events are:    SaveUserCustomData
///                GetUserCustomData
///                SignInWithGameCenter
///                LoginInEditor
///                PhotonAuthentication
///                UpdatePlayerStat
///                GetLeaderboard
/// 
/// Case-1 when we used GameCenter
///  1- SignInWithGameCenter()
/// 
/// Case-2 when we used Standalone Way
/// 1- LoginInEditor
/// 
/// 
/// </summary>
public class OnlineServicesManager : BroadcasterAndRecieverSingletonPersistent<OnlineServicesManager>
{
    /// <summary>
    /// Set only by a successful login callback; it is public, so other code can also write it,
    /// while IsLogin is the read-only view.
    /// </summary>
    public bool                     _isLogin;
    private string                  _accessToken;
    /// <summary>
    /// Filled only by LoginInEditor's success callback; GetUserCustomData sends it as the
    /// PlayFabId.
    /// </summary>
    private string                  _playFabUserIdentifier;
    /// <summary>
    /// Photon custom authentication token, null until PhotonAuthentication succeeds; exposed as
    /// PhotonAuthCode.
    /// </summary>
    private string                  _photonAuth;
    /// <summary>
    /// False while a GetLeaderboard request is in flight and after a null or failed result; true
    /// only after a board was delivered.
    /// </summary>
    private bool                    _isLeaderboardReady;
    /// <summary>
    /// Set only after PlayFab accepts the name sent by UpdatePlayerDisplayName; null until then.
    /// </summary>
    private string                  _displayName;

    [Header("PlayFab Settings")]
    public OnlineServicesSettings   OnlineServicesSettingsAsset;

    public string PhotonAuthCode
    {
        get
        {
            return _photonAuth;
        }
    }

    public bool IsLogin
    {
        get
        {
            return _isLogin;
        }
    }

    public bool IsLeaderboardReady
    {
        get
        {
            return _isLeaderboardReady;
        }
    }

    public string DisplayName
    {
        get
        {
            return _displayName;
        }
    }

    #region singletonc stuff

    public override void Awake()
    {
        base.Awake();
    }
    #endregion singletonc stuff

    /// <summary>
    /// Logs in when the game starts: through Game Center on iPhone, by device id elsewhere.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        // Application.platform is checked at run time, so the Editor and Android both take the
        // custom-id path.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            SignInWithGameCenter();
        }
        else
        {
            LoginInEditor();
        }
    }

    // step 1
    public void LoginInEditor()
    {
        // CustomId is the device's unique identifier and CreateAccount is true, so the first login
        // on a device creates a PlayFab account and later logins reuse it.
        var request = new LoginWithCustomIDRequest
        {
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true,
            CustomId = SystemInfo.deviceUniqueIdentifier
        };

        PlayFabClientAPI.LoginWithCustomID(request, result =>
        {
            _isLogin = true;
            _playFabUserIdentifier = result.PlayFabId;

            // New accounts raise only OnNewUserCreatedEvent; returning accounts also get their
            // title display name set to the literal string passed below.
            if(result.NewlyCreated)
            {
                EventSys.OnNewUserCreatedEvent.Invoke();
            }
            else
            {
                EventSys.OnUserAlreadyExistEvent.Invoke();
                UpdatePlayerDisplayName("Jordan");
            }
        }, 
        error => 
        {
            EventSys.OnLoginFailedEvent.Invoke();     
        });
    }

    public void PhotonAuthentication()
    {
        // Unlike the other request methods this one does not check IsLogin; on error only the
        // details are logged and _photonAuth keeps its previous value.
        var request = new GetPhotonAuthenticationTokenRequest
        {
            PhotonApplicationId = OnlineServicesSettingsAsset.PhotonAppID
        };

        PlayFabClientAPI.GetPhotonAuthenticationToken(request, result =>
        {
            _photonAuth = result.PhotonCustomAuthenticationToken;
            Debug.Log(_photonAuth);

        }, error => 
        {
            Debug.Log(error.ErrorDetails);
        });
    }

    /// <summary>
    /// Does nothing before login; sends a single statistic update and reports the outcome through
    /// OnUpdateStatSucessEvent or OnUpdateStatFailedEvent.
    /// </summary>
    public void UpdatePlayerStat(string nameOfStat, int value)
    {
        if(IsLogin)
        {
            StatisticUpdate stateToAdd = new StatisticUpdate
            {
                Value = value,
                StatisticName = nameOfStat,
                Version = 0
            };

            List<StatisticUpdate> StatisticsToAdd = new List<StatisticUpdate>();
            StatisticsToAdd.Add(stateToAdd);

            UpdatePlayerStatisticsRequest requestData = new UpdatePlayerStatisticsRequest
            {
                Statistics = StatisticsToAdd
            };

            PlayFabClientAPI.UpdatePlayerStatistics(requestData, result =>
            {
                EventSys.OnUpdateStatSucessEvent.Invoke();
            },
            error =>
            {
                EventSys.OnUpdateStatFailedEvent.Invoke();
            });

        }
    }

    /// <summary>
    /// Requests the top 100 entries of the statistic from rank 0, with display name and origination
    /// in each profile. After login, listeners get OnLeaderboardCallEvent first, then one of the
    /// empty, ready or failed events.
    /// </summary>
    public void GetLeaderboard(string stat)
    {
        if(IsLogin)
        {
            _isLeaderboardReady = false;
            EventSys.OnLeaderboardCallEvent.Invoke();

            // Filled in the callback, after this method has returned; the same list is passed with
            // the stat name to OnLeaderboardReadyEvent.
            List<PlayerData> playersdata = new List<PlayerData>();

            // first get the data
            GetLeaderboardRequest lnet = new GetLeaderboardRequest
            {
               MaxResultsCount = 100,
               StatisticName = stat,
               StartPosition = 0,
               ProfileConstraints = new PlayerProfileViewConstraints
               {
                   ShowOrigination = true,
                   ShowDisplayName = true
               }
            };

            PlayFabClientAPI.GetLeaderboard(lnet,
                        result =>
                        {
                            // chec leader board null or not 
                            if (result.Leaderboard == null)
                            {
                                EventSys.OnLeaderboardEmptyEvent.Invoke();
                            }
                            // loop in items to get all content of leader board 
                            else
                            { 
                                // An empty but non-null list still raises OnLeaderboardReadyEvent,
                                // with zero players.
                                foreach (var item in result.Leaderboard)
                                {
                                    PlayerData pData = new PlayerData();

                                    // name
                                    pData.DisplayName = item.DisplayName;
                                    // position
                                    pData.Position = item.Position;
                                    // score
                                    pData.Score = item.StatValue;
                                    // unqie id
                                    pData.PlayerFabId = item.PlayFabId;
                                    // orgination
                                    pData.Origination = item.Profile.Origination.Value;

                                    playersdata.Add(pData);
                                }

                                EventSys.OnLeaderboardReadyEvent.Invoke(stat, playersdata);
                                // Set after the event is raised, so a listener that reads
                                // IsLeaderboardReady inside its handler still sees false.
                                _isLeaderboardReady = true;
                            }
                        },
                        error =>
                        {
                            EventSys.OnLeaderboardFailedToLoadEvent.Invoke();
                        });

        }
    }

    /// <summary>
    /// Writes one key/value pair to the player's PlayFab user data; before login nothing is sent
    /// and no event fires.
    /// </summary>
    public void SaveUserCustomData(string key, string value)
    {
        if(IsLogin)
        {
            var request = new UpdateUserDataRequest
            {
                Data = new Dictionary<string, string>
                {
                    {key, value }
                }
            };

            PlayFabClientAPI.UpdateUserData(request, result =>
            {
                // request sucessfull 
                EventSys.OnUserCustomDataSendSuccesEvent.Invoke();
            },
            error =>
            {
                // request failed
                EventSys.OnUserCustomDataSendFailedEvent.Invoke();

            });
        }
    }

    public void GetUserCustomData(string key)
    {
        if(IsLogin)
        {
            // Keys is null, so all of the player's data is fetched and the requested key is
            // searched for on the client.
            var request = new GetUserDataRequest
            {
                PlayFabId = _playFabUserIdentifier,
                Keys = null
            };

            PlayFabClientAPI.GetUserData(request, result =>
            {
                // An empty data set raises OnUserCustomDataEmptyEvent; if data exists but the key
                // is absent, no event is raised at all.
                if(result.Data == null || result.Data.Count == 0)
                {
                    EventSys.OnUserCustomDataEmptyEvent.Invoke();
                }
                else {
                    foreach (var item in result.Data)
                    {
                        if (item.Key == key)
                        {
                            // that the value we looking for

                            string recievedData = item.Value.Value;

                            EventSys.OnGetUserCustomDataRecievingSuccesEvent.Invoke(recievedData);

                            break;
                        }
                    }    
                }


            },
            error =>
            {
                // event failed
                EventSys.OnUserCustomDataRecievingFailedEvent.Invoke();
            });
        }

    }

    /// <summary>
    /// Authenticates through Unity's Social API, then logs into PlayFab with the local user's id.
    /// An already authenticated user counts as success even when success is false.
    /// </summary>
    public void SignInWithGameCenter()
    {
        Social.localUser.Authenticate((bool success) =>
        {
            if (success || Social.localUser.authenticated)
            {
                LoginWithGameCenter(Social.localUser.id);
            }
            else
            {
                EventSys.OnLoginFailedEvent.Invoke();
            }
        });
    }

    void LoginWithGameCenter(string id)
    {
        // TitleId comes from OnlineServicesSettingsAsset here, while the custom-id path uses
        // PlayFabSettings.TitleId.
        var request = new LoginWithGameCenterRequest
        {
            TitleId = OnlineServicesSettingsAsset.TitleId,
            CreateAccount = true,
            PlayerId = id
        };

        PlayFabClientAPI.LoginWithGameCenter(request, result =>
        {
            _isLogin = true;
            if (result.NewlyCreated)
            {
                EventSys.OnNewUserCreatedEvent.Invoke();
            }
            else
            {
                EventSys.OnUserAlreadyExistEvent.Invoke();
                // Returning Game Center users get their Game Center user name as display name;
                // UpdatePlayerDisplayName skips it if it is null.
                UpdatePlayerDisplayName(Social.localUser.userName);
            }
        },
        error =>
        {
            EventSys.OnLoginFailedEvent.Invoke();
        });
    }

    /// <summary>
    /// A null name is skipped. A stored name becomes DisplayName; an error is ignored.
    /// </summary>
    void UpdatePlayerDisplayName(string name)
    {
        if(name != null)
        {
            var request = new UpdateUserTitleDisplayNameRequest
            {
                DisplayName = name,
            };

            PlayFabClientAPI.UpdateUserTitleDisplayName(request,
                result =>
                {
                    _displayName = name;
                },
                error =>
                {
                });
        }
    }
}

/// <summary>
/// Leaderboard row built by GetLeaderboard from each PlayFab entry and delivered through
/// OnLeaderboardReadyEvent.
/// </summary>
public class PlayerData
{
    public string               DisplayName;        // name
    public int                  Position;           // position
    public int                  Score;              // score
    public string               PlayerFabId;        // unqie id
    /// <summary>
    /// Login provider the account came from, available because GetLeaderboard asks for
    /// ShowOrigination.
    /// </summary>
    public LoginIdentityProvider Origination;       // orgination
}
