// Stand-in for Photon PUN classic's room, lobby, friend, state and settings types (RoomInfo, Room,
// RoomOptions, TypedLobby, LobbyType, FriendInfo, ClientState, DisconnectCause, ServerSettings,
// AuthenticationValues, CustomAuthenticationType): a plain stand-in written for this project.
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

/// <summary>A room as seen in the lobby.</summary>
public class RoomInfo
{
    internal readonly List<PhotonPlayer> players = new List<PhotonPlayer>();
    internal int nextActor = 1;
    internal int masterId;

    internal RoomInfo(string name)
    {
        Name = name;
        CustomProperties = new Hashtable();
    }

    public string Name { get; private set; }

    public string name
    {
        get { return Name; }
    }

    public int PlayerCount
    {
        get { return players.Count; }
    }

    public int playerCount
    {
        get { return PlayerCount; }
    }

    /// <summary>0: no limit.</summary>
    public byte MaxPlayers { get; set; }

    public byte maxPlayers
    {
        get { return MaxPlayers; }
        set { MaxPlayers = value; }
    }

    public bool IsOpen { get; set; } = true;

    public bool open
    {
        get { return IsOpen; }
        set { IsOpen = value; }
    }

    public bool IsVisible { get; set; } = true;

    public bool visible
    {
        get { return IsVisible; }
        set { IsVisible = value; }
    }

    public Hashtable CustomProperties { get; internal set; }

    internal bool IsFull
    {
        get { return MaxPlayers > 0 && players.Count >= MaxPlayers; }
    }

    internal PhotonPlayer Master
    {
        get { return players.FirstOrDefault(p => p.ID == masterId); }
    }

    internal PhotonPlayer AddPlayer(PhotonPlayer player)
    {
        player.ID = nextActor++;
        players.Add(player);
        if (Master == null)
            masterId = players.Min(p => p.ID);
        return player;
    }

    public override string ToString()
    {
        return string.Format("Room: '{0}' {1}/{2} players{3}", Name, PlayerCount, MaxPlayers, IsOpen ? "" : " (closed)");
    }
}

/// <summary>The room the local client is in (PhotonNetwork.room), or a room the host made.</summary>
public class Room : RoomInfo
{
    internal Room(string name) : base(name)
    {
    }

    /// <summary>Merges the properties into CustomProperties (null values remove keys).</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        // Only this object changes. Nothing goes to other clients and no
        // OnPhotonCustomRoomPropertiesChanged callback follows, whereas PUN also sends the change
        // to the server, which passes it on to the room's other players.
        if (propertiesToSet == null)
            return;
        foreach (KeyValuePair<object, object> pair in propertiesToSet)
        {
            if (pair.Value == null)
                CustomProperties.Remove(pair.Key);
            else
                CustomProperties[pair.Key] = pair.Value;
        }
    }
}

public class RoomOptions
{
    public byte MaxPlayers { get; set; }

    public byte maxPlayers
    {
        get { return MaxPlayers; }
        set { MaxPlayers = value; }
    }

    public bool IsOpen { get; set; } = true;

    public bool isOpen
    {
        get { return IsOpen; }
        set { IsOpen = value; }
    }

    public bool IsVisible { get; set; } = true;

    public bool isVisible
    {
        get { return IsVisible; }
        set { IsVisible = value; }
    }

    public bool CleanupCacheOnLeave { get; set; } = true;

    public int PlayerTtl { get; set; }

    public int EmptyRoomTtl { get; set; }

    public bool PublishUserId { get; set; }

    public Hashtable CustomRoomProperties { get; set; }

    public string[] CustomRoomPropertiesForLobby { get; set; } = new string[0];
}

public enum LobbyType : byte
{
    Default = 0,
    SqlLobby = 2,
    AsyncRandomLobby = 3,
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();

    public TypedLobby()
    {
        Name = "";
        Type = LobbyType.Default;
    }

    public TypedLobby(string name, LobbyType type)
    {
        Name = name ?? "";
        Type = type;
    }

    public string Name { get; set; }

    public LobbyType Type { get; set; }
}

/// <summary>A friend's online status, as FindFriends reports it (PhotonNetwork.Friends).</summary>
public class FriendInfo
{
    public string UserId { get; internal set; }

    public string Name
    {
        get { return UserId; }
    }

    public bool IsOnline { get; internal set; }

    public string Room { get; internal set; }

    public bool IsInRoom
    {
        get { return IsOnline && !string.IsNullOrEmpty(Room); }
    }

    public override string ToString()
    {
        return string.Format("{0}\t is: {1}", UserId, !IsOnline ? "offline" : IsInRoom ? "playing" : "on master");
    }
}

/// <summary>The client's detailed state (PhotonNetwork.connectionStateDetailed).</summary>
public enum ClientState
{
    Uninitialized,
    PeerCreated,
    Queued,
    Authenticated,
    JoinedLobby,
    DisconnectingFromMasterserver,
    ConnectingToGameserver,
    ConnectedToGameserver,
    Joining,
    Joined,
    Leaving,
    DisconnectingFromGameserver,
    ConnectingToMasterserver,
    QueuedComingFromGameserver,
    Disconnecting,
    Disconnected,
    ConnectedToMaster,
    ConnectingToNameServer,
    ConnectedToNameServer,
    DisconnectingFromNameServer,
    Authenticating,
}

public enum DisconnectCause
{
    DisconnectByServerUserLimit = 1042,
    ExceptionOnConnect = 1023,
    DisconnectByServerTimeout = 1041,
    DisconnectByServerLogic = 1043,
    Exception = 1026,
    InvalidAuthentication = 32767,
    MaxCcuReached = 32757,
    InvalidRegion = 32756,
    SecurityExceptionOnConnect = 1022,
    DisconnectByClientTimeout = 1040,
    InternalReceiveException = 1039,
    AuthenticationTicketExpired = 32753,
}

/// <summary>PUN's settings asset (PhotonNetwork.PhotonServerSettings).</summary>
public class ServerSettings
{
    /// <summary>
    /// Here this is a plain class with fixed app ids and a string region. In PUN it is a
    /// ScriptableObject asset edited in the project, and PreferredRegion holds a CloudRegionCode
    /// value.
    /// </summary>
    public string AppID = "local-pun-app-id";
    public string ChatAppID = "local-chat-app-id";
    public string VoiceAppID = "";
    public string PreferredRegion = "eu";
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    Steam = 1,
    Facebook = 2,
    Oculus = 3,
    PlayStation = 4,
    Xbox = 5,
    None = byte.MaxValue,
}

/// <summary>PUN's authentication values (PhotonNetwork.AuthValues); kept, not checked.</summary>
public class AuthenticationValues
{
    public AuthenticationValues()
    {
        AuthType = CustomAuthenticationType.None;
    }

    public AuthenticationValues(string userId) : this()
    {
        UserId = userId;
    }

    public CustomAuthenticationType AuthType { get; set; }

    public string AuthGetParameters { get; set; }

    public object AuthPostData { get; private set; }

    public string Token { get; set; }

    public string UserId { get; set; }

    public void SetAuthPostData(string stringData)
    {
        AuthPostData = string.IsNullOrEmpty(stringData) ? null : stringData;
    }

    public void SetAuthPostData(byte[] byteData)
    {
        AuthPostData = byteData;
    }

    /// <summary>Appends key=value to AuthGetParameters (escaped), as PUN does.</summary>
    public void AddAuthParameter(string key, string value)
    {
        string ampersand = string.IsNullOrEmpty(AuthGetParameters) ? "" : "&";
        AuthGetParameters = string.Format("{0}{1}{2}={3}", AuthGetParameters, ampersand,
            System.Uri.EscapeDataString(key ?? ""), System.Uri.EscapeDataString(value ?? ""));
    }

    public override string ToString()
    {
        return string.Format("AuthenticationValues UserId: {0}, GetParameters: {1} Token available: {2}", UserId, AuthGetParameters, Token != null);
    }
}
