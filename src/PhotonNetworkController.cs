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

    protected override void Start()
    {
        base.Start();
        // Connected from the start: the friend invitations create their room straight away.
        ConnectToPhoton();
    }

    public void ConnectToPhoton()
    {
        PhotonNetwork.ConnectUsingSettings(GameVersion);
    }

    public void JoinOrCreateRoom()
    {
    }

    public void JoinRoom(string roomName)
    {
        PhotonNetwork.JoinRoom(roomName);
    }

    public void CreateRoom()
    {
        // The name is set at once: InviteFriend reads it right after this call.
        RoomName = System.Guid.NewGuid().ToString();
        PhotonNetwork.CreateRoom(RoomName, new RoomOptions { MaxPlayers = MaxPlayersPerRoom }, null);
    }

    public void UpdateFriendsStatus()
    {
        EventSys.OnOnlineFriendsStatusUpdated.Invoke();
    }

    public static void Disconnect()
    {
    }

    void OnCreatedRoom()
    {
        // The friend is sent the room only once it exists.
        if (InviteFriend.IsChellanging)
        {
            InviteFriend.IsChellanging = false;
            ChatManager.Instance.SendPrivateMessage(InviteFriend.mgd.RecieverId, JsonConvert.SerializeObject(InviteFriend.mgd));
        }
        else if (InviteFriend.IsInviting)
        {
            InviteFriend.IsInviting = false;
            MultiplayerGameData invite = new MultiplayerGameData
            {
                RoomName = RoomName,
                GameType = Singleton.Gamemode.ToString(),
                Ack = true,
                sender = MultiplayerLoginSystem.Instance.FbId,
                RecieverId = InviteFriend.tempId,
                Name = MultiplayerLoginSystem.Instance.DisplayName
            };
            ChatManager.Instance.SendPrivateMessage(InviteFriend.tempId, JsonConvert.SerializeObject(invite));
        }
    }

    void OnJoinedRoom()
    {
        Debug.Log("Joined room " + PhotonNetwork.room.Name);
    }
}
