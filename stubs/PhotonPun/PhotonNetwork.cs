// Stand-in for Photon PUN classic's PhotonNetwork (version 1.x API): a plain stand-in written for this
// project. There is one local client and no server: the rooms, the remote players and the answers of
// the cloud are played by PhotonHost. Every operation that would wait for the server (connect, join
// the lobby, create/join/leave a room, disconnect, find friends) changes the state and sends its
// callbacks on the next engine frame (EngineHost.FrameHooks), by name to every active component
// (EngineHost.Broadcast), as PUN sends its messages.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using UnityEngine;

public static class PhotonNetwork
{
    public const string versionPUN = "1.x (stand-in)";
    /// <summary>View ids of actor n are n * MAX_VIEW_IDS + 1 .. n * MAX_VIEW_IDS + 999 (0: the scene's).</summary>
    public const int MAX_VIEW_IDS = 1000;

    internal static ClientState state = ClientState.PeerCreated;
    internal static bool isConnected;
    internal static Room currentRoom;
    internal static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, "");

    /// <summary>PUN's settings asset (app ids).</summary>
    public static ServerSettings PhotonServerSettings = new ServerSettings();

    /// <summary>Kept for the connection; not checked.</summary>
    public static AuthenticationValues AuthValues { get; set; }

    /// <summary>When true (the default) the client goes to the lobby when it reaches the master
    /// server (OnJoinedLobby); otherwise it stays there (OnConnectedToMaster).</summary>
    public static bool autoJoinLobby = true;

    public static bool automaticallySyncScene { get; set; }

    /// <summary>Seconds the connection lives while the app is in the background; kept.</summary>
    public static float BackgroundTimeout = 60f;

    public static string gameVersion { get; set; }

    /// <summary>The result of the last FindFriends (null before the first one).</summary>
    public static List<FriendInfo> Friends { get; internal set; }

    public static bool connected
    {
        get { return isConnected; }
    }

    /// <summary>Connected and not in the middle of an operation.</summary>
    public static bool connectedAndReady
    {
        get { return isConnected && (state == ClientState.JoinedLobby || state == ClientState.ConnectedToMaster || state == ClientState.Joined); }
    }

    public static bool connecting
    {
        get { return state == ClientState.ConnectingToMasterserver && !isConnected; }
    }

    public static bool insideLobby
    {
        get { return state == ClientState.JoinedLobby; }
    }

    public static bool inRoom
    {
        get { return state == ClientState.Joined; }
    }

    public static ClientState connectionStateDetailed
    {
        get { return state; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static string playerName
    {
        get { return localPlayer.NickName; }
        set { localPlayer.NickName = value; }
    }

    /// <summary>The room we are in, or null.</summary>
    public static Room room
    {
        get { return inRoom ? currentRoom : null; }
    }

    public static PhotonPlayer masterClient
    {
        get { return inRoom ? currentRoom.Master : null; }
    }

    public static bool isMasterClient
    {
        get { return inRoom && currentRoom.masterId == localPlayer.ID; }
    }

    public static bool isNonMasterClientInRoom
    {
        get { return inRoom && !isMasterClient; }
    }

    /// <summary>The players in the room, the local one included, by actor number (outside a room:
    /// the local player alone).</summary>
    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? currentRoom.players.OrderBy(p => p.ID).ToArray() : new[] { localPlayer }; }
    }

    public static PhotonPlayer[] otherPlayers
    {
        get { return inRoom ? currentRoom.players.Where(p => !p.IsLocal).OrderBy(p => p.ID).ToArray() : new PhotonPlayer[0]; }
    }

    /// <summary>The server time: here the engine's time.</summary>
    public static double time
    {
        get { return Time.time; }
    }

    // ---- connecting ----

    /// <summary>Connects; on the next frame OnConnectedToPhoton, then OnJoinedLobby (autoJoinLobby) or
    /// OnConnectedToMaster. When the host made the server unreachable: OnFailedToConnectToPhoton and
    /// OnDisconnectedFromPhoton.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (state != ClientState.PeerCreated && state != ClientState.Disconnected && state != ClientState.Uninitialized)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while in state 'Disconnected'. Current state: " + state);
            return false;
        }
        PhotonNetwork.gameVersion = gameVersion;
        state = ClientState.ConnectingToMasterserver;
        PhotonHost.Enqueue(() =>
        {
            if (state != ClientState.ConnectingToMasterserver || isConnected)
                return;
            if (!PhotonHost.ServerReachable)
            {
                state = ClientState.Disconnected;
                Raise("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                Raise("OnDisconnectedFromPhoton");
                return;
            }
            isConnected = true;
            localPlayer.UserId = AuthValues != null && !string.IsNullOrEmpty(AuthValues.UserId) ? AuthValues.UserId : Guid.NewGuid().ToString();
            Raise("OnConnectedToPhoton");
            ArriveOnMaster();
        });
        return true;
    }

    static void ArriveOnMaster()
    {
        if (autoJoinLobby)
        {
            state = ClientState.JoinedLobby;
            Raise("OnJoinedLobby");
            Raise("OnReceivedRoomListUpdate");
        }
        else
        {
            state = ClientState.ConnectedToMaster;
            Raise("OnConnectedToMaster");
        }
    }

    /// <summary>Joins the lobby from the master server; OnJoinedLobby on the next frame.</summary>
    public static bool JoinLobby()
    {
        return JoinLobby(null);
    }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        if (!isConnected || state != ClientState.ConnectedToMaster)
        {
            if (state != ClientState.JoinedLobby)
                Debug.LogError("JoinLobby() failed. Can only join a lobby on the master server (state: " + state + ").");
            return false;
        }
        PhotonHost.Enqueue(() =>
        {
            if (state != ClientState.ConnectedToMaster)
                return;
            state = ClientState.JoinedLobby;
            Raise("OnJoinedLobby");
            Raise("OnReceivedRoomListUpdate");
        });
        return true;
    }

    /// <summary>Disconnects; on the next frame OnLeftRoom (when in a room), then OnDisconnectedFromPhoton.</summary>
    public static void Disconnect()
    {
        if (state == ClientState.PeerCreated || state == ClientState.Disconnected || state == ClientState.Disconnecting)
        {
            Debug.LogWarning("Disconnect() ignored: the client is not connected (state: " + state + ").");
            return;
        }
        state = ClientState.Disconnecting;
        PhotonHost.Enqueue(() =>
        {
            if (state != ClientState.Disconnecting)
                return;
            bool wasInRoom = currentRoom != null;
            if (wasInRoom)
                LeaveRoomState();
            state = ClientState.Disconnected;
            isConnected = false;
            if (wasInRoom)
                Raise("OnLeftRoom");
            Raise("OnDisconnectedFromPhoton");
        });
    }

    /// <summary>The connection drops (the host's call): OnConnectionFail and OnDisconnectedFromPhoton on the next frame.</summary>
    internal static void DropConnection(DisconnectCause cause)
    {
        PhotonHost.Enqueue(() =>
        {
            if (!isConnected && state != ClientState.ConnectingToMasterserver)
                return;
            if (currentRoom != null)
                LeaveRoomState();
            state = ClientState.Disconnected;
            isConnected = false;
            Raise("OnConnectionFail", cause);
            Raise("OnDisconnectedFromPhoton");
        });
    }

    // ---- rooms ----

    static bool ReadyForRoomOperation(string operation)
    {
        if (isConnected && (state == ClientState.JoinedLobby || state == ClientState.ConnectedToMaster))
            return true;
        Debug.LogError(operation + " failed. Client is not on the master server or not yet ready to call operations (state: "
            + state + "). Wait for OnJoinedLobby or OnConnectedToMaster.");
        return false;
    }

    public static bool CreateRoom(string roomName)
    {
        return CreateRoom(roomName, null, null, null);
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return CreateRoom(roomName, roomOptions, typedLobby, null);
    }

    /// <summary>Creates a room (a null name gets a made-up one); on the next frame OnCreatedRoom and
    /// OnJoinedRoom, or OnPhotonCreateRoomFailed when a room of that name exists.</summary>
    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
    {
        if (!ReadyForRoomOperation("CreateRoom"))
            return false;
        string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
        RoomOperation(() =>
        {
            if (PhotonHost.rooms.ContainsKey(name))
                return Fail("OnPhotonCreateRoomFailed", 32766, "A game with the specified id already exist.");
            EnterRoom(MakeRoom(name, roomOptions), true);
            return true;
        });
        return true;
    }

    public static bool JoinRoom(string roomName)
    {
        return JoinRoom(roomName, null);
    }

    /// <summary>Joins a named room; on the next frame OnJoinedRoom, or OnPhotonJoinRoomFailed when the
    /// room is full or closed. A room nobody here knows was made by the remote side: the client joins
    /// it with its maker (PhotonHost.RoomMakerName, the master) already inside.</summary>
    public static bool JoinRoom(string roomName, string[] expectedUsers)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinRoom failed. A room name is required. If you don't know one, try JoinRandomRoom.");
            return false;
        }
        if (!ReadyForRoomOperation("JoinRoom"))
            return false;
        RoomOperation(() =>
        {
            Room existing;
            if (!PhotonHost.rooms.TryGetValue(roomName, out existing))
            {
                existing = PhotonHost.AddRoom(roomName, PhotonHost.RoomMakerName);
            }
            return JoinExisting(existing);
        });
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return JoinOrCreateRoom(roomName, roomOptions, typedLobby, null);
    }

    /// <summary>Joins the named room if it exists (OnJoinedRoom), else creates it (OnCreatedRoom and
    /// OnJoinedRoom), on the next frame.</summary>
    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby, string[] expectedUsers)
    {
        if (string.IsNullOrEmpty(roomName))
        {
            Debug.LogError("JoinOrCreateRoom failed. A room name is required.");
            return false;
        }
        if (!ReadyForRoomOperation("JoinOrCreateRoom"))
            return false;
        RoomOperation(() =>
        {
            Room existing;
            if (PhotonHost.rooms.TryGetValue(roomName, out existing))
                return JoinExisting(existing);
            EnterRoom(MakeRoom(roomName, roomOptions), true);
            return true;
        });
        return true;
    }

    public static bool JoinRandomRoom()
    {
        return JoinRandomRoom(null, 0);
    }

    /// <summary>Joins an open, visible, not full room someone else made (PhotonHost.AddRoom) that
    /// matches; on the next frame OnJoinedRoom, or OnPhotonRandomJoinFailed when there is none.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (!ReadyForRoomOperation("JoinRandomRoom"))
            return false;
        RoomOperation(() =>
        {
            Room found = PhotonHost.rooms.Values.FirstOrDefault(r => r.IsOpen && r.IsVisible && !r.IsFull && r.PlayerCount > 0
                && (expectedMaxPlayers == 0 || r.MaxPlayers == expectedMaxPlayers)
                && (expectedCustomRoomProperties == null
                    || expectedCustomRoomProperties.All(p => r.CustomProperties.ContainsKey(p.Key) && Equals(r.CustomProperties[p.Key], p.Value))));
            if (found == null)
                return Fail("OnPhotonRandomJoinFailed", 32760, "No match found");
            EnterRoom(found, false);
            return true;
        });
        return true;
    }

    /// <summary>Leaves the room; on the next frame OnLeftRoom, and on the frame after the client is
    /// back on the master server (OnJoinedLobby with autoJoinLobby, else OnConnectedToMaster).
    /// Objects made with PhotonNetwork.Instantiate are destroyed, as PUN cleans up.</summary>
    public static bool LeaveRoom(bool becomeInactive = true)
    {
        if (!inRoom)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() ignored: the client is not in a room (state: " + state + ").");
            return false;
        }
        state = ClientState.Leaving;
        PhotonHost.Enqueue(() =>
        {
            if (state != ClientState.Leaving)
                return;
            LeaveRoomState();
            state = ClientState.ConnectingToMasterserver;
            Raise("OnLeftRoom");
            PhotonHost.Enqueue(() =>
            {
                if (state == ClientState.ConnectingToMasterserver && isConnected)
                    ArriveOnMaster();
            });
        });
        return true;
    }

    /// <summary>The rooms listed in the lobby (visible ones), or none outside the lobby.</summary>
    public static RoomInfo[] GetRoomList()
    {
        if (!insideLobby)
            return new RoomInfo[0];
        return PhotonHost.rooms.Values.Where(r => r.IsVisible && r.PlayerCount > 0).Cast<RoomInfo>().ToArray();
    }

    static void RoomOperation(Func<bool> operation)
    {
        ClientState before = state;
        state = ClientState.Joining;
        PhotonHost.Enqueue(() =>
        {
            if (state != ClientState.Joining)
                return;
            state = before;
            operation();
        });
    }

    static bool Fail(string callback, short code, string message)
    {
        Raise(callback, (object)new object[] { code, message });
        return false;
    }

    static bool JoinExisting(Room existing)
    {
        if (!existing.IsOpen)
            return Fail("OnPhotonJoinRoomFailed", 32764, "Game closed");
        if (existing.IsFull)
            return Fail("OnPhotonJoinRoomFailed", 32765, "Game full");
        EnterRoom(existing, false);
        return true;
    }

    static Room MakeRoom(string name, RoomOptions options)
    {
        var made = new Room(name);
        if (options != null)
        {
            made.MaxPlayers = options.MaxPlayers;
            made.IsOpen = options.IsOpen;
            made.IsVisible = options.IsVisible;
            made.SetCustomProperties(options.CustomRoomProperties);
        }
        PhotonHost.rooms[name] = made;
        return made;
    }

    static void EnterRoom(Room target, bool created)
    {
        target.AddPlayer(localPlayer);
        currentRoom = target;
        state = ClientState.Joined;
        if (created)
            Raise("OnCreatedRoom");
        Raise("OnJoinedRoom");
    }

    /// <summary>Takes the local player out of its room (no callbacks).</summary>
    static void LeaveRoomState()
    {
        Room left = currentRoom;
        currentRoom = null;
        if (left != null)
        {
            left.players.Remove(localPlayer);
            if (left.players.Count == 0)
                PhotonHost.rooms.Remove(left.Name);
            else if (left.Master == null)
                left.masterId = left.players.Min(p => p.ID);
        }
        localPlayer.ID = -1;
        PhotonHost.CleanUpInstantiated();
    }

    // ---- friends ----

    /// <summary>Asks for the friends' online status; on the next frame Friends is set and
    /// OnUpdatedFriendList is sent. The status is what the host set (PhotonHost.SetFriendOnline).</summary>
    public static bool FindFriends(string[] friendsToFind)
    {
        if (!isConnected || inRoom || state == ClientState.Joining || state == ClientState.Leaving)
        {
            Debug.LogError("FindFriends failed. Only possible on the master server, outside rooms (state: " + state + ").");
            return false;
        }
        if (friendsToFind == null || friendsToFind.Length == 0)
            return false;
        string[] ids = friendsToFind.ToArray();
        PhotonHost.Enqueue(() =>
        {
            Friends = ids.Select(PhotonHost.FriendStatus).ToList();
            Raise("OnUpdatedFriendList");
        });
        return true;
    }

    // ---- networked objects ----

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    /// <summary>Makes a copy of the registered prefab (PhotonHost.RegisterPrefab) owned by the local
    /// player, with new view ids; needs a room.</summary>
    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        return PhotonHost.InstantiatePrefab(prefabName, position, rotation, localPlayer.ID, data);
    }

    /// <summary>Makes a copy of the registered prefab owned by the room (owner 0); only the master client may.</summary>
    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, byte group, object[] data)
    {
        if (!inRoom)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return PhotonHost.InstantiatePrefab(prefabName, position, rotation, 0, data);
    }

    /// <summary>Destroys an object made by PhotonNetwork.Instantiate / InstantiateSceneObject. In a
    /// room only its owner (or the master client, for an object whose owner is gone) may, and an
    /// object PUN did not make is not destroyed (PUN logs an error); outside a room it is destroyed here.</summary>
    public static void Destroy(GameObject targetGo)
    {
        if (targetGo == null)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because it's null.");
            return;
        }
        PhotonView[] views = targetGo.GetComponentsInChildren<PhotonView>(true);
        if (views.Length == 0)
        {
            Debug.LogError("Failed to 'network-remove' GameObject because has no PhotonView components: " + targetGo);
            return;
        }
        PhotonView first = views[0];
        if (inRoom)
        {
            if (!first.isMine)
            {
                Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + first);
                return;
            }
            if (first.instantiationId < 1)
            {
                Debug.LogError("Failed to 'network-remove' GameObject because it is missing a valid InstantiationId on view: " + first + ". Not Destroying GameObject or PhotonViews!");
                return;
            }
            PhotonHost.RecordDestroy(first.instantiationId);
        }
        UnityEngine.Object.Destroy(targetGo);
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, cause targetPhotonView is null.");
            return;
        }
        Destroy(targetView.gameObject);
    }

    /// <summary>A free view id of the local player (its actor number * 1000 + n).</summary>
    public static int AllocateViewID()
    {
        return PhotonHost.AllocateViewId(Math.Max(localPlayer.ID, 0));
    }

    /// <summary>A free view id owned by the room (1..999); only the master client may.</summary>
    public static int AllocateSceneViewID()
    {
        if (!isMasterClient)
        {
            Debug.LogError("Only the Master Client can AllocateSceneViewID(). Check PhotonNetwork.isMasterClient!");
            return -1;
        }
        return PhotonHost.AllocateViewId(0);
    }

    internal static void Raise(string callback, params object[] args)
    {
        EngineHost.Broadcast(callback, args);
    }
}
