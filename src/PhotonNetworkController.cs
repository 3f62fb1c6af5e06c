using System;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Connects to Photon and joins or creates the match rooms.
/// </summary>
public class PhotonNetworkController : BroadcasterAndReciever
{
    public static PhotonNetworkController _instance;
    public string GameVersion = "1.0";
    public byte MaxPlayersPerRoom = 2;
    public string RoomName;

    private void Awake()
    {
        // The first controller is kept across scene loads.
        if (_instance != null && _instance != this)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Connects at launch, so the lobby is reached before a match or a friend's room is asked for.
    /// </summary>
    protected override void Start()
    {
        base.Start();
        ConnectToPhoton();
    }

    public void ConnectToPhoton()
    {
        PhotonNetwork.ConnectUsingSettings(GameVersion);
    }

    /// <summary>
    /// A random match: any open room; when there is none, OnPhotonRandomJoinFailed makes one.
    /// </summary>
    public void JoinOrCreateRoom()
    {
        PhotonNetwork.JoinRandomRoom();
    }

    public void JoinRoom(string roomName)
    {
        RoomName = roomName;
        PhotonNetwork.JoinRoom(roomName);
    }

    /// <summary>
    /// A room for an invited or challenged friend. Its name is set here at once, since InviteFriend
    /// reads it right after; random players do not see it.
    /// </summary>
    public void CreateRoom()
    {
        RoomName = Guid.NewGuid().ToString();
        PhotonNetwork.CreateRoom(RoomName, new RoomOptions { MaxPlayers = MaxPlayersPerRoom, IsVisible = false }, TypedLobby.Default);
    }

    /// <summary>
    /// Asks which Facebook friends are online; OnUpdatedFriendList answers.
    /// </summary>
    public void UpdateFriendsStatus()
    {
        PhotonNetwork.FindFriends(MultiplayerLoginSystem.Instance.FriendList.Select(friend => friend.Id).ToArray());
    }

    public static void Disconnect()
    {
        PhotonNetwork.Disconnect();
    }

    #region Photon Callbacks
    void OnPhotonRandomJoinFailed(object[] codeAndMsg)
    {
        PhotonNetwork.CreateRoom(null, new RoomOptions { MaxPlayers = MaxPlayersPerRoom }, TypedLobby.Default);
    }

    void OnJoinedRoom()
    {
        RoomName = PhotonNetwork.room.Name;
        if (PhotonNetwork.room.PlayerCount >= MaxPlayersPerRoom)
        {
            EventSys.OnRoomReady.Invoke();
        }
        else if (InviteFriend.IsInviting || InviteFriend.IsChellanging)
        {
            // The room exists now, so the friend is told its name. An inviter then waits in the game
            // scene, as a challenger does (GameSelection.ChallengeAccepted).
            bool inviting = InviteFriend.IsInviting;
            SendInvitation();
            EventSys.OnWaitingForPlayerToJoinRoom.Invoke();
            if (inviting)
            {
                Singleton.Instance.LoadScene("GameScene");
            }
        }
        else
        {
            EventSys.OnPhotonPlayerConnected.Invoke();
        }
    }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer)
    {
        if (PhotonNetwork.room.PlayerCount >= MaxPlayersPerRoom)
        {
            EventSys.OnRoomReady.Invoke();
            // Only the master spawns the marbles for both; our name goes to the opponent with them.
            if (PhotonNetwork.isMasterClient)
            {
                EventSys.OnLoadKanchay.Invoke(OnlineServices.DisplayName);
            }
        }
    }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer)
    {
        EventSys.OnPlayerDisconnected.Invoke(false);
    }

    void OnUpdatedFriendList()
    {
        EventSys.OnOnlineFriendsStatusUpdated.Invoke();
    }
    #endregion

    /// <summary>
    /// The challenge InviteFriend built, or an invitation to the friend it kept in tempId.
    /// </summary>
    void SendInvitation()
    {
        MultiplayerGameData message = InviteFriend.mgd;
        if (InviteFriend.IsInviting)
        {
            message = new MultiplayerGameData
            {
                RoomName = RoomName,
                GameType = Singleton.Gamemode.ToString(),
                Name = MultiplayerLoginSystem.Instance.DisplayName,
                RecieverId = InviteFriend.tempId,
                Ack = true,
                sender = MultiplayerLoginSystem.Instance.FbId
            };
        }
        InviteFriend.IsInviting = false;
        InviteFriend.IsChellanging = false;
        ChatManager.Instance.SendPrivateMessage(message.RecieverId, JsonConvert.SerializeObject(message));
    }
}
