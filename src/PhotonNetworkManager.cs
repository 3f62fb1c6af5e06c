/*
 * Runs the networked side of a two-player match in Unity with Photon. SubscribeToEvents hooks game
 * events: when the room is ready it swaps names and profile pictures, it resets the spawn grid,
 * and it spawns or repositions the marbles ("kancha") through RPCs. Every RPC goes through the
 * PhotonView cached in Awake, so Awake must run before any listener fires. A marble's spawn index
 * picks its role: index 0 is the player's marble and higher indices are added to kanchayList,
 * which the rematch reset later walks. Names and pictures come from Facebook Graph calls when
 * logged in, or from a random guest name otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;

public class PhotonNetworkManager : BroadcasterAndReciever
{
    #region Extra Var
    public GameObject Loader;

    /// <summary>
    /// Cached in Awake and used for every RPC below, so this component must sit on a GameObject
    /// that has a PhotonView.
    /// </summary>
    PhotonView _photonview;
    #endregion
    public Text info;

    /// <summary>
    /// Prefabs chosen by spawn index; index 0 is treated as the player's marble and the rest as
    /// targets.
    /// </summary>
    public GameObject[] Kanchay;

    public Image profilePicP1, profilePicP2;
    /// <summary>
    /// Holds the local player's display name, either the Facebook first name or a generated guest
    /// name.
    /// </summary>
    string NameP1;
    public Text P1Name, P2Name;

    private void Awake()
    {
        _photonview = GetComponent<PhotonView>();
    }

    protected override void SubscribeToEvents()
    {
        // Runs RPC_ShowPicAndName locally and on the other clients, so each client fills slot P1
        // with its own data and sends its name to the rest, where it lands in P2.
        UnitySingletonPersistent<EventManager>.Instance.OnRoomReady.AddListener(() =>
        {
            RPC_ShowPicAndName();
            _photonview.RPC("RPC_ShowPicAndName", PhotonTargets.Others);

            // The local Facebook id goes to the other clients so they can fetch this player's
            // picture into their profilePicP2.
            _photonview.RPC("SendProfilePic", PhotonTargets.Others, MultiplayerLoginSystem.Instance.FbId);


        });

        EventSys.PlayStrikeEffect.AddListener((Vector3 pos) =>
        {
            // Sent to Others only, so this RPC does not run the effect again on the client that
            // raised the event.
            _photonview.RPC("PlayStrikeEffect", PhotonTargets.Others, pos);
        });

        // Clears the occupied and always-fill flags on every grid cell before the spawn lists are
        // emptied, so a new round starts with no reserved cells.
        for (int i = 0; i < LevelManger.instance.kanchaySpawner._Grid.Count; i++)
        {
            Cell _cell = LevelManger.instance.kanchaySpawner._Grid[i].GetComponent<Cell>();
            _cell.isOccupied = false;
            _cell.isAlwaysFill = false;
        }
        LevelManger.instance.kanchaySpawner.kanchayList.Clear();
        LevelManger.instance.kanchaySpawner.randomNumber.Clear();
        LevelManger.instance.kanchaySpawner.resetCellTrigger();

        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            UnitySingleton<GameManagerController>.Instance.Holespawner.spawnHole();//spawns a hole in the game
        }

        // Allocates eight view ids locally, then sends them with the spawn positions to All, so
        // every client builds the same marbles with matching PhotonView ids.
        EventSys.OnLoadKanchay.AddListener((opponentName) =>
        {
            try
            {
                UnitySingleton<MultiplayerManager>.Instance.ShowInfoWindow("Wait for Kancha to be Called by the Opponent", true);
                int[] viewIDs = new int[8];
                for (int i = 0; i < viewIDs.Length; i++)
                {
                    viewIDs[i] = PhotonNetwork.AllocateViewID();
                    // The index RandomNumberChooser returns is used to read a cell from
                    // randomNumber; only its x and z are used, with height fixed at yPos.
                    int spawnPos = UnitySingleton<GameManagerController>.Instance.Kanchayspawner.RandomNumberChooser();
                    Vector3 playerpos = new Vector3(UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos].transform.localPosition.x, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.yPos, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos].transform.localPosition.z);
                    // The sender's player id goes along so receivers can tell whether they spawned
                    // the marbles themselves.
                    _photonview.RPC("SpawnKanchaForMultiplayer", PhotonTargets.All, i, viewIDs[i], playerpos, PhotonNetwork.player.ID);
                    _photonview.RPC("SendName", PhotonTargets.Others, opponentName);
                }
            }
            catch (System.Exception ee)
            {
                // An exception stops the remaining spawns and shows the stack trace in the info
                // text.
                info.text = ee.StackTrace;
            }
        });

        EventSys.OnStartRematch.AddListener(() =>
        {
            // Only the master client picks the new positions; the RPC to All then applies them the
            // same way on every client.
            if (PhotonNetwork.isMasterClient)
            {
                for (int i = 0; i < UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList.Count; i++)
                {
                    int spawnPos = UnitySingleton<GameManagerController>.Instance.Kanchayspawner.RandomNumberChooser();
                    Vector3 playerpos = new Vector3(UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos].transform.localPosition.x, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.yPos, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos].transform.localPosition.z);
                    _photonview.RPC("ResetPosForKanchay", PhotonTargets.All, i, playerpos, false);
                }

                // After the targets, the player's marble (playerKanchay[0]) is moved with isPlayer
                // set to true.
                int spawnPos1 = UnitySingleton<GameManagerController>.Instance.Kanchayspawner.RandomNumberChooser();
                Vector3 playerpos1 = new Vector3(UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos1].transform.localPosition.x, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.yPos, UnitySingleton<GameManagerController>.Instance.Kanchayspawner.randomNumber[spawnPos1].transform.localPosition.z);
                _photonview.RPC("ResetPosForKanchay", PhotonTargets.All, 0, playerpos1, true);

            }
        });
    }

    #region Spawn Kanchay
    [PunRPC]
    public void SpawnKanchaForMultiplayer(int index, int viewID, Vector3 playerpos, int photonPlayer)
    {
        // Out-of-range indices are ignored, so an id array longer than Kanchay spawns nothing for
        // the extra entries.
        if (Kanchay == null || index < 0 || index >= Kanchay.Length)
        {
            return;
        }
        GameObject Go = UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchaypool.ObjectInstantiate(Kanchay[index], playerpos);
        Go.name = Kanchay[index].name;
        // The networked PhotonView is expected on the second child of the spawned object, and it
        // takes the shared id from the sender.
        PhotonView pv = Go.transform.GetChild(1).GetComponent<PhotonView>();
        pv.viewID = viewID;
        if (index > 0)
        {
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList.Add(Go);
        }
        else
        {
            // Spawning index 0 deducts the match coins, saves them and starts the gameplay music,
            // once per spawn batch on each client.
            Singleton.Instance.DeductCoins();
            PlayFabManager.SaveToPlayerPref(true);
            SingletoneBehaviour<AudioManager>.Instance.PlaySingleBG(SingletoneBehaviour<AudioManager>.Instance.GamePlaySound, 0.2f);
        }

        // A client that did not start the spawn answers with its own display name, which fills
        // P2Name on the others. This happens once for each index it receives.
        if (photonPlayer != PhotonNetwork.player.ID)
        {
            _photonview.RPC("SendName", PhotonTargets.Others, OnlineServices.DisplayName);
        }
    }

    [PunRPC]
    public void PlayStrikeEffect(Vector3 pos)
    {
        UnitySingleton<GameManagerController>.Instance.strikeEffectKancha(pos);
    }

    [PunRPC]
    public void SendName(string name)
    {
        UnitySingleton<MultiplayerManager>.Instance.P2Name.text = name;
    }
    #endregion

    #region Reset
    [PunRPC]
    public void ResetPosForKanchay(int index, Vector3 pos, bool isPlayer)
    {       
        // Invalid indices return without any effect, so a list of a different size on another
        // client skips that entry.
        if (index < 0)
        {
            return;
        }
        if (!isPlayer)
        {
            if (index >= UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList.Count)
            {
                return;
            }
            // The object is activated before it is moved, which brings back marbles that were
            // disabled during play.
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList[index].SetActive(true);
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchayList[index].transform.position = pos;
        }
        else
        {
            if (index >= UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchaypool.playerKanchay.Count)
            {
                return;
            }
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchaypool.playerKanchay[index].SetActive(true);
            UnitySingleton<GameManagerController>.Instance.Kanchayspawner.kanchaypool.playerKanchay[index].transform.position = pos;
            SingletoneBehaviour<AudioManager>.Instance.PlaySingleBG(SingletoneBehaviour<AudioManager>.Instance.GamePlaySound, 0.2f);
        }
    }

    #endregion

    #region Profile Pic & Name

    public void GetProfilePicture()
    {
        // Asks the Graph API for the logged-in user's 128 by 128 square picture; DisplayProfilePic
        // shows it in slot P1.
        FB.API("/me/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayProfilePic);
    }

    void DisplayProfilePic(IGraphResult result)
    {
        // On an error or a missing texture the picture is left unchanged.
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            // The rect covers the returned texture whatever its size, though 128 by 128 is requested.
            Sprite sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());

            profilePicP1.sprite = sprite;
        }
        else
        {
            Debug.Log("Not Showing Profile Picture");
        }
    }

    public void GetProfileName()
    {
        // DisplayUserName reads first_name from this response; location is requested but not read
        // here.
        FB.API("/me?fields=first_name,location", HttpMethod.GET, DisplayUserName);
    }

    void DisplayUserName(IResult result)
    {
        if (result.Error == null)
        {
            try
            {
                // A missing first_name key throws, and the empty catch below swallows it, leaving
                // P1Name unchanged and sending no name.
                NameP1 = result.ResultDictionary["first_name"].ToString();
                if (NameP1 != null)
                {
                    P1Name.text = NameP1;

                    _photonview.RPC("SendNameOpponent", PhotonTargets.Others, NameP1);
                }

            }
            catch (System.Exception)
            {

            }
        }
        else
        {
            Debug.Log(result.Error + "no name");
        }

    }

    [PunRPC]
    public void SendNameOpponent(string name)
    {
        P2Name.text = name;
    }
    #region Send/Recieve Images
    [PunRPC]
    public void SendProfilePic(string fbid)
    {
        // A receiver not logged into Facebook skips the request, and its opponent picture stays as
        // it was.
        if (FB.IsLoggedIn)
        {
            FB.API("/" + fbid + "/picture?type=square&height=128&width=128", HttpMethod.GET, DisplayOpponentProfilePic);
        }
    }

    void DisplayOpponentProfilePic(IGraphResult result)
    {
        if (string.IsNullOrEmpty(result.Error) && result.Texture != null)
        {
            Sprite sprite = Sprite.Create(result.Texture, new Rect(0, 0, result.Texture.width, result.Texture.height), new Vector2());
            profilePicP2.sprite = sprite;
        }
        else
        {
            Debug.Log("Not Showing Profile Picture");
        }
    }
    #endregion

    [PunRPC]
    public void RPC_ShowPicAndName()
    {
        // Logged-in players get their name and picture through asynchronous Graph callbacks;
        // guests get a name at once and no picture.
        if (FB.IsLoggedIn)
        {
            GetProfileName();
            GetProfilePicture();
        }
        else
        {
            // Random.Range with ints excludes the upper bound, so this yields names from
            // Guest11111 to Guest99998.
            NameP1 = "Guest" + Random.Range(11111, 99999);
            if (NameP1 != null)
            {
                P1Name.text = NameP1;
                _photonview.RPC("SendNameOpponent", PhotonTargets.Others, NameP1);
            }

        }
    }
    #endregion
}
