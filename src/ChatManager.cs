/*
 * Keeps a Photon Chat connection under the user's Facebook id and uses private chat messages to
 * carry game invitations between players. Each incoming private message is read as
 * MultiplayerGameData. Those with Ack set go onto the Invites stack and are shown one at a time in
 * the invitation panel; the rest are shown in the decline panel. Accepting stores the shown room
 * in MultiplayerLoginSystem, loads GameScene (connecting to Photon first if needed) and sends
 * declines for the other stacked invites. Declining replies to the inviter and moves to the next
 * invite. Update must pump ChatClient.Service for any callback to fire, and a disconnect
 * reconnects at once with the stored id.
 */
using UnityEngine;
using UnityEngine.UI;
using ExitGames.Client.Photon.Chat;
using ExitGames.Client.Photon;
using System.Collections.Generic;
using System.Collections;
using Facebook.Unity;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using DG.Tweening;
public class ChatManager : MonoBehaviour, IChatClientListener
{
    /// <summary>
    /// Set by the first instance to run Awake; later instances leave it unchanged.
    /// </summary>
    public static ChatManager Instance;
    [HideInInspector]
    public string[] FriendsList;
    [HideInInspector]
    public Dictionary<string, int> OnlineFirends = new Dictionary<string, int>();
    [HideInInspector]
    public string RoomName;
    [HideInInspector]
    public string Name;
    [HideInInspector]
    public string Gametype;
    [HideInInspector]
    public string InviterId;

    /// <summary>
    /// True while the invitation panel is in use, so a newly pushed invite waits in the stack
    /// instead of replacing the one on screen.
    /// </summary>
    bool isShowingInvitation;
    public ChatClient ChatClient;
    /// <summary>
    /// A stack, so the most recently received pending invite is the next one shown.
    /// </summary>
    public Stack<MultiplayerGameData> Invites = new Stack<MultiplayerGameData>();
    /// <summary>
    /// Subscribe Debug Request
    /// </summary>
    /// <param name="level"></param>
    /// <param name="message"></param>
    public void DebugReturn(DebugLevel level, string message)
    {
        
    }
    /// <summary>
    /// Subscribe to Disconnect
    /// </summary>
    public void OnDisconnected()
    {
        // Reconnects only when a Facebook id is known; ConnectChat builds a fresh ChatClient for
        // it.
        if(MultiplayerLoginSystem.Instance.FbId!=null)
        {
            ConnectChat(MultiplayerLoginSystem.Instance.FbId);
        }
    }
    /// <summary>
    /// Subscribe to Chat State
    /// </summary>
    /// <param name="state"></param>
    public void OnChatStateChange(ChatState state)
    {
        
    }
    /// <summary>
    /// Subscribes to Connect to chat Servers
    /// </summary>
    public void OnConnected()
    {
       
        // Status is set here because the client must be connected before SetOnlineStatus can be
        // sent.
        SetOnlineStatus();
    }
    /// <summary>
    /// Subscribes to Messages in Channel
    /// </summary>
    /// <param name="channelName"></param>
    /// <param name="senders"></param>
    /// <param name="messages"></param>
    public void OnGetMessages(string channelName, string[] senders, object[] messages)
    {
        
    }
    /// <summary>
    /// Subscribes to Private Messages
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="message"></param>
    public void OnPrivateMessage(string sender, object message, string channelName)
    {
        // The message is expected to be MultiplayerGameData serialized as JSON text.
        MultiplayerGameData MessageObj = JsonConvert.DeserializeObject<MultiplayerGameData>(message.ToString());
        // Messages from the local user's own id are ignored.
        if (sender != MultiplayerLoginSystem.Instance.FbId)
        {
            // Ack true marks an invitation; false marks a decline reply, which DeclineInvitation
            // and InviteAccepted both send.
            if (MessageObj.Ack)
            {
                Invites.Push(MessageObj);
                // If the panel is already showing, the invite just waits until a decline advances
                // to it.
                if (!isShowingInvitation)
                {
                    isShowingInvitation = true;
                    ShowInvitation();
                }
            }
            else
            {
                // The panel is found by name under UICanvas on each use; its first child is the
                // animated box, and that box's second child holds the Text. The box pops from
                // scale 0 to 1 over 0.3 s with an OutBack ease.
                GameObject InviteDeclinePanel = GameObject.Find("UICanvas").transform.Find("InviatationDeclinePanel").gameObject;
                InviteDeclinePanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = MessageObj.Name+" Declined Inviation";
                InviteDeclinePanel.SetActive(true);
                InviteDeclinePanel.transform.GetChild(0).localScale = Vector3.zero;
                InviteDeclinePanel.transform.GetChild(0).DOScale(1, .3f).SetEase(Ease.OutBack);
                // The panel closes by itself after 5 seconds if not dismissed.
                StartCoroutine(HideDecline());
            }
        }
    }

    /// <summary>
    /// Runs the same close sequence as DeclineOkAction 5 seconds later, whether or not OK was
    /// already pressed.
    /// </summary>
    IEnumerator HideDecline()
    {
        yield return new WaitForSeconds(5);
        GameObject declineInviteGameObject = GameObject.Find("UICanvas").transform.Find("InviatationDeclinePanel").gameObject;
        declineInviteGameObject.transform.GetChild(0).DOScale(0, .3f).OnComplete(() => {
            declineInviteGameObject.SetActive(false);
            // A player still in GameScene when the decline arrives is sent back to GameSelection.
            if (SceneManager.GetActiveScene().name.Equals("GameScene"))
            {
                SceneManager.LoadScene("GameSelection");
            }
        });
    }
    /// <summary>
    /// Show Invitations
    /// </summary>
    void ShowInvitation()
    {
        // Each call uses up one invite; with the stack empty it closes the panel.
        if (Invites.Count > 0)
        {
            MultiplayerGameData message = Invites.Pop();
            RoomName = message.RoomName;
            Gametype = message.GameType;
            InviterId = message.sender;
            Name = message.Name;
            GameObject InvitationPanel = GameObject.Find("UICanvas").transform.Find("InviatationPanel").gameObject;
            InvitationPanel.transform.GetChild(0).GetChild(1).GetComponent<Text>().text = message.Name+" Wants To Play";
            InvitationPanel.SetActive(true);
            InvitationPanel.transform.GetChild(0).localScale = Vector3.zero;
            InvitationPanel.transform.GetChild(0).DOScale(1, .3f).SetEase(Ease.OutBack);
        }
        else
        {
            // Clearing the flag lets the next arriving invite open the panel again.
            isShowingInvitation = false;
            GameObject invitePanel = GameObject.Find("UICanvas").transform.Find("InviatationPanel").gameObject;
                invitePanel.transform.GetChild(0).DOScale(0, .3f).OnComplete(()=> {
                    invitePanel.SetActive(false);
            });
        }
    }
    /// <summary>
    /// Shrinks the decline box to zero over 0.3 s, deactivates the panel, then leaves GameScene for
    /// GameSelection if that scene is active.
    /// </summary>
    public void DeclineOkAction()
    {
        GameObject declineInviteGameObject = GameObject.Find("UICanvas").transform.Find("InviatationDeclinePanel").gameObject;
        declineInviteGameObject.transform.GetChild(0).DOScale(0, .3f).OnComplete(() => {
            declineInviteGameObject.SetActive(false);
            if (SceneManager.GetActiveScene().name.Equals("GameScene"))
            {
                SceneManager.LoadScene("GameSelection");
            }
        });
    }
    /// <summary>
    /// DeclineInvitation
    /// </summary>
    public void DeclineInvitation()
    {
        // The reply echoes room and type with Ack false, so the inviter's OnPrivateMessage shows
        // its decline panel with this player's display name.
        MultiplayerGameData GameMessage = new MultiplayerGameData
        {
            RoomName = RoomName,
             GameType = Gametype,
            Ack = false,
            sender = MultiplayerLoginSystem.Instance.FbId,
            RecieverId = InviterId,
            Name = MultiplayerLoginSystem.Instance.DisplayName
        };
        var Message = JsonConvert.SerializeObject(GameMessage);
        SendPrivateMessage(InviterId, Message);
        // Moves on to the next pending invite, or closes the panel if none remain.
        ShowInvitation();
    }
    /// <summary>
    /// InvitationAccepted
    /// </summary>
    public void InviteAccepted()
    {
        // If the coin check fails, nothing changes: the panel, fields and stack stay as they are.
        if (!Singleton.Instance.checkCoinAvailability())
        {
            return;
        }
        isShowingInvitation = false;
        // Without a Facebook login this only starts FbLogin and does not join the room.
        if (FB.IsLoggedIn)
        {
            if (PhotonNetwork.connected)
            {
                // These settings mark the join as invite-driven for a two-player room before
                // GameScene loads.
                MultiplayerLoginSystem.Instance.InviteRoomId = RoomName;
                MultiplayerLoginSystem.IsClientJoinRommThroughInvite = true;
                PhotonNetworkController._instance.MaxPlayersPerRoom = 2;
                Singleton.Instance.Type = Singleton.GameType.Multiplayer;
                Singleton.Gamemode = Singleton.GameMode.FacebookInvite;
                SceneManager.LoadScene("GameScene");
            }
            else
            {
                // Starts the connection; the coroutine applies the same settings once
                // PhotonNetwork.connected turns true.
                PhotonNetwork.ConnectUsingSettings(PhotonNetworkController._instance.GameVersion);
                StartCoroutine(WaitUntilConnectToPhoton());
            }
        }
        else
        {
            MultiplayerLoginSystem.Instance.FbLogin();
        }
        // Accepting one invite sends a decline for every other pending invite and empties the
        // stack, so a declined invite is not shown again.
        if (Invites.Count > 0)
        {
            isShowingInvitation = false;
            // Each reply goes to the inviter's id with the local display name, so their decline
            // panel names this player.
            foreach (MultiplayerGameData item in Invites)
            {
                MultiplayerGameData GameMessage = new MultiplayerGameData
                {
                    RoomName = item.RoomName,
                    GameType = item.GameType,
                    Ack = false,
                    sender = item.sender,
                    Name = MultiplayerLoginSystem.Instance.DisplayName
                };
                var Message = JsonConvert.SerializeObject(GameMessage);
                SendPrivateMessage(item.sender, Message);
            }
            Invites.Clear();
        }
    }

    IEnumerator WaitUntilConnectToPhoton()
    {
        // There is no timeout, so if the connection never completes GameScene is never loaded.
        yield return new WaitUntil(() => PhotonNetwork.connected);
        MultiplayerLoginSystem.Instance.InviteRoomId = RoomName;
        MultiplayerLoginSystem.IsClientJoinRommThroughInvite = true;
        PhotonNetworkController._instance.MaxPlayersPerRoom = 2;
        Singleton.Instance.Type = Singleton.GameType.Multiplayer;
        Singleton.Gamemode = Singleton.GameMode.FacebookInvite;
        SceneManager.LoadScene("GameScene");
    }
    /// <summary>
    /// Subscribes to Channels
    /// </summary>
    /// <param name="channels"></param>
    /// <param name="results"></param>
    public void OnSubscribed(string[] channels, bool[] results)
    {
        
    }
    /// <summary>
    /// UnSubscribes to Channels
    /// </summary>
    /// <param name="channels"></param>
    public void OnUnsubscribed(string[] channels)
    {
        
    }
    /// <summary>
    /// Online Status of Friends
    /// </summary>
    /// <param name="user"></param>
    /// <param name="status"></param>
    /// <param name="gotMessage"></param>
    /// <param name="message"></param>
    public void OnStatusUpdate(string user, int status, bool gotMessage, object message)
    {
            
        Debug.Log("Friends Added");
        // A known user has its status overwritten, and an unknown user is added only when Online.
        // Example: "a" is stored as Online and then reports Away, so it is updated here and
        // removed by the sweep below.
        if (OnlineFirends.Count > 0)
        {
            int Value;
            if (OnlineFirends.TryGetValue(user, out Value))
            {
                 OnlineFirends[user] = status;
                
            }
            else
            {
                if (status == ChatUserStatus.Online)
                {
                    OnlineFirends.Add(user, status);
                }
            }
        }
        else
        {
            if (status == ChatUserStatus.Online)
            {
                OnlineFirends.Add(user, status);
            }
        }

        // Keys are collected first and removed afterwards because removing from a Dictionary
        // during foreach throws InvalidOperationException.
        List<string> offlineFriends = new List<string>();
        foreach (KeyValuePair<string, int> Item in OnlineFirends)
        {
            
            if (Item.Value != ChatUserStatus.Online)
            {
                offlineFriends.Add(Item.Key);
            }
        }
        foreach (string key in offlineFriends)
        {
            OnlineFirends.Remove(key);
        }
        
    }
    /// <summary>
    /// Make Singleton DontDestrtroyOnLoad
    /// </summary>
    void Awake()
    {
        // Only the first instance becomes Instance and survives scene loads.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
    }

    void Start ()
    {
        // Each event replaces FriendsList with a new array of the received ids and registers them
        // with the chat client.
        UnitySingletonPersistent<EventManager>.Instance.OnUpdateFacebookFriends.AddListener((friendsids) =>
        {
            Debug.Log("Friends List Count: " + friendsids.Length);
            FriendsList = new string[friendsids.Length];
            for (int i = 0; i < friendsids.Length; i++)
            {
                FriendsList[i] = friendsids[i];
                AddFriends();
            }
        });
	}
    /// <summary>
    /// Main Service to Process Events
    /// </summary>
    public void Update()
    {
        // Service dispatches all chat callbacks; without it the client never connects or receives
        // messages.
        if (ChatClient != null)
            ChatClient.Service();
    }
    /// <summary>
    /// Connect to Chat Server
    /// </summary>
    /// <param name="userId"></param>
    public void ConnectChat(string userId)
    {
        // Each call replaces the previous client reference. The region is EU, the app id comes
        // from the Photon server settings, and the user id is used for authentication so others
        // can address private messages to it.
        ChatClient = new ChatClient(this, ConnectionProtocol.Udp);        
        ChatClient.ChatRegion = "EU";
        ChatClient.Connect(PhotonNetwork.PhotonServerSettings.ChatAppID, "1.0", new ExitGames.Client.Photon.Chat.AuthenticationValues(userId));

    }

    /// <summary>
    /// Send Message Private to particular User
    /// </summary>
    /// <param name="userId"></param>
    /// <param name="message"></param>
    public void SendPrivateMessage(string userId, string message)
    {
        // Requires ConnectChat to have run first; with a null ChatClient this throws
        // NullReferenceException.
        ChatClient.SendPrivateMessage(userId, message);
    } 
    /// <summary>
    /// Set Online Status 
    /// </summary>
    public void SetOnlineStatus()
    {
        // Friends who added this user receive this Online status through their OnStatusUpdate.
        ChatClient.SetOnlineStatus(ChatUserStatus.Online, "Online");
    }
    /// <summary>
    /// Add Friends to Chat to Update Status updates
    /// </summary>
    public void AddFriends()
    {
        // Skipped silently when there are no friend ids yet or no chat client exists.
        if (FriendsList != null && FriendsList.Length > 0 && ChatClient != null)
        {
            ChatClient.AddFriends(FriendsList);
        }
    }
}
