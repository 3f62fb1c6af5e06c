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

    public void ConnectToPhoton()
    {
    }

    public void JoinOrCreateRoom()
    {
    }

    public void JoinRoom(string roomName)
    {
    }

    public void CreateRoom()
    {
    }

    public void UpdateFriendsStatus()
    {
    }

    public static void Disconnect()
    {
    }
}
