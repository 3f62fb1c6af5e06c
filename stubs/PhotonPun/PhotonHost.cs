// The host's side of the Photon PUN stand-in, written for this project (not part of PUN): the example
// and the tests play the Photon cloud and the remote players through it. Rooms others made, remote
// players joining and leaving, RPCs they send, friends' online status, a dropped connection, and
// the prefabs PhotonNetwork.Instantiate finds by name. What the local client sends is recorded here.
// Everything that reaches the game as a Photon callback arrives on the next engine frame (Step).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class PhotonHost
{
    /// <summary>An RPC the local client sent (every target, All included).</summary>
    public class SentRpc
    {
        public int ViewId;
        public string Method;
        public PhotonTargets Target;
        public object[] Args;

        public override string ToString()
        {
            return string.Format("RPC {0} -> view {1} ({2}) [{3}]", Method, ViewId, Target,
                string.Join(", ", (Args ?? new object[0]).Select(a => a == null ? "null" : a.ToString())));
        }
    }

    /// <summary>Every RPC the local client sent, in order (the host reads and may clear it).</summary>
    public static readonly List<SentRpc> SentRpcs = new List<SentRpc>();

    /// <summary>The instantiation ids of networked objects the local client destroyed in a room.</summary>
    public static readonly List<int> DestroyedInstantiations = new List<int>();

    /// <summary>When false, ConnectUsingSettings fails (OnFailedToConnectToPhoton). True by default.</summary>
    public static bool ServerReachable = true;

    /// <summary>The nickname of the remote player who made a room that JoinRoom finds unknown.</summary>
    public static string RoomMakerName = "Remote";

    internal static readonly Dictionary<string, Room> rooms = new Dictionary<string, Room>();
    static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
    static readonly Dictionary<string, string> friendsOnline = new Dictionary<string, string>();
    static readonly List<GameObject> instantiated = new List<GameObject>();
    static readonly HashSet<int> allocatedViewIds = new HashSet<int>();

    /// <summary>Forgets everything: disconnected, no rooms, players, prefabs, friends, records or
    /// pending callbacks; PhotonNetwork's settings back to their defaults. Call it with EngineHost.Reset().</summary>
    public static void Reset()
    {
        rooms.Clear();
        prefabs.Clear();
        friendsOnline.Clear();
        instantiated.Clear();
        allocatedViewIds.Clear();
        SentRpcs.Clear();
        DestroyedInstantiations.Clear();
        PhotonView.ClearRegistry();
        ServerReachable = true;
        RoomMakerName = "Remote";
        PhotonNetwork.state = ClientState.PeerCreated;
        PhotonNetwork.isConnected = false;
        PhotonNetwork.currentRoom = null;
        PhotonNetwork.localPlayer = new PhotonPlayer(true, -1, "");
        PhotonNetwork.PhotonServerSettings = new ServerSettings();
        PhotonNetwork.AuthValues = null;
        PhotonNetwork.autoJoinLobby = true;
        PhotonNetwork.automaticallySyncScene = false;
        PhotonNetwork.BackgroundTimeout = 60f;
        PhotonNetwork.gameVersion = null;
        PhotonNetwork.Friends = null;
    }

    // ---- the cloud ----

    /// <summary>A prefab PhotonNetwork.Instantiate / InstantiateSceneObject finds by name (Unity's
    /// Resources folder).</summary>
    public static void RegisterPrefab(string name, GameObject prefab)
    {
        prefabs[name] = prefab;
    }

    /// <summary>A room someone else made, with these remote players in it (the first is its master).
    /// JoinRandomRoom finds it while it is open, visible and not full; set MaxPlayers, IsOpen or
    /// IsVisible on the result as needed.</summary>
    public static Room AddRoom(string name, params string[] playerNames)
    {
        var room = new Room(name);
        foreach (string playerName in playerNames ?? new string[0])
            room.AddPlayer(new PhotonPlayer(false, 0, playerName));
        rooms[name] = room;
        return room;
    }

    /// <summary>The rooms the cloud knows (made here or by the host).</summary>
    public static List<Room> Rooms
    {
        get { return rooms.Values.ToList(); }
    }

    /// <summary>A remote player joins the local client's room on the next frame: it gets the next
    /// actor number and OnPhotonPlayerConnected is sent. The master stays who it was.</summary>
    public static PhotonPlayer AddRemotePlayer(string name)
    {
        var remote = new PhotonPlayer(false, 0, name);
        Enqueue(() =>
        {
            Room room = PhotonNetwork.currentRoom;
            if (room == null || !PhotonNetwork.inRoom)
            {
                Debug.LogWarning("PhotonHost: remote player " + name + " could not join: the local client is not in a room.");
                return;
            }
            room.AddPlayer(remote);
            PhotonNetwork.Raise("OnPhotonPlayerConnected", remote);
        });
        return remote;
    }

    /// <summary>A remote player leaves the local client's room on the next frame:
    /// OnPhotonPlayerDisconnected, then OnMasterClientSwitched if it was the master (the lowest
    /// actor number left becomes master).</summary>
    public static void RemoveRemotePlayer(PhotonPlayer player)
    {
        if (player == null || player.IsLocal)
        {
            Debug.LogWarning("PhotonHost: RemoveRemotePlayer needs a remote player in the room.");
            return;
        }
        Enqueue(() =>
        {
            Room room = PhotonNetwork.currentRoom;
            if (room == null || !room.players.Contains(player))
            {
                Debug.LogWarning("PhotonHost: remote player " + player.NickName + " is not in the local client's room.");
                return;
            }
            bool wasMaster = room.masterId == player.ID;
            room.players.Remove(player);
            if (wasMaster && room.players.Count > 0)
                room.masterId = room.players.Min(p => p.ID);
            PhotonNetwork.Raise("OnPhotonPlayerDisconnected", player);
            if (wasMaster && room.players.Count > 0)
                PhotonNetwork.Raise("OnMasterClientSwitched", room.Master);
        });
    }

    /// <summary>The remote players in the local client's room.</summary>
    public static PhotonPlayer[] RemotePlayers
    {
        get { return PhotonNetwork.otherPlayers; }
    }

    /// <summary>The remote player of that nickname in the local client's room, or null.</summary>
    public static PhotonPlayer FindRemotePlayer(string name)
    {
        return PhotonNetwork.otherPlayers.FirstOrDefault(p => p.NickName == name);
    }

    /// <summary>Runs an RPC from the first remote player in the room (null sender when there is none)
    /// at once on the view with this id: its components' [PunRPC] method of that name taking these
    /// arguments (plus a PhotonMessageInfo when it takes one). Arguments are converted where simple
    /// (a string or long to int, an int to an enum...). False when no view or method was found.</summary>
    public static bool DeliverRpc(int viewId, string method, params object[] args)
    {
        return DeliverRpcFrom(PhotonNetwork.otherPlayers.FirstOrDefault(), viewId, method, args);
    }

    public static bool DeliverRpcFrom(PhotonPlayer sender, int viewId, string method, params object[] args)
    {
        PhotonView view = PhotonView.Find(viewId);
        if (view == null)
        {
            Debug.LogError("Received RPC \"" + method + "\" for viewID " + viewId + " but this PhotonView does not exist!");
            return false;
        }
        return view.ExecuteRpc(method, args ?? new object[] { null }, sender);
    }

    /// <summary>Sets what FindFriends reports for this user id: online or not, and the room it is in.</summary>
    public static void SetFriendOnline(string userId, bool online, string room = null)
    {
        if (online)
            friendsOnline[userId] = room ?? "";
        else
            friendsOnline.Remove(userId);
    }

    /// <summary>The connection drops on the next frame: OnConnectionFail(cause), then OnDisconnectedFromPhoton.</summary>
    public static void DropConnection(DisconnectCause cause = DisconnectCause.DisconnectByServerTimeout)
    {
        PhotonNetwork.DropConnection(cause);
    }

    // ---- for the stand-in ----

    internal static void Enqueue(Action action)
    {
        EngineHost.NextFrame(action);
    }

    internal static void RecordRpc(int viewId, string method, PhotonTargets target, object[] args)
    {
        SentRpcs.Add(new SentRpc { ViewId = viewId, Method = method, Target = target, Args = args.ToArray() });
    }

    internal static void RecordDestroy(int instantiationId)
    {
        DestroyedInstantiations.Add(instantiationId);
    }

    internal static FriendInfo FriendStatus(string userId)
    {
        string room;
        bool online = friendsOnline.TryGetValue(userId, out room);
        return new FriendInfo { UserId = userId, IsOnline = online, Room = online ? room : "" };
    }

    internal static int AllocateViewId(int ownerActor)
    {
        for (int sub = 1; sub < PhotonNetwork.MAX_VIEW_IDS; sub++)
        {
            int id = ownerActor * PhotonNetwork.MAX_VIEW_IDS + sub;
            if (allocatedViewIds.Contains(id) || PhotonView.InUse(id))
                continue;
            allocatedViewIds.Add(id);
            return id;
        }
        throw new InvalidOperationException("AllocateViewID() failed. The actor " + ownerActor + " has no free view ids left.");
    }

    internal static GameObject InstantiatePrefab(string prefabName, Vector3 position, Quaternion rotation, int ownerActor, object[] data)
    {
        GameObject prefab;
        if (!prefabs.TryGetValue(prefabName, out prefab) || prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        PhotonView[] prefabViews = prefab.GetComponentsInChildren<PhotonView>(true);
        if (prefabViews.Length == 0)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Prefab must have a PhotonView component.");
            return null;
        }
        // As PUN does: the ids are put on the prefab's views for the copy (so its Awake sees them),
        // then taken off the prefab again.
        int[] ids = prefabViews.Select(v => AllocateViewId(ownerActor)).ToArray();
        int instantiationId = ids[0];
        var saved = prefabViews.Select(v => (v.viewID, v.ownerId, v.instantiationId, v.instantiationData)).ToArray();
        for (int i = 0; i < prefabViews.Length; i++)
            prefabViews[i].SetQuiet(ids[i], ownerActor, instantiationId, data);
        GameObject copy;
        try
        {
            copy = UnityEngine.Object.Instantiate(prefab, position, rotation);
        }
        finally
        {
            for (int i = 0; i < prefabViews.Length; i++)
                prefabViews[i].SetQuiet(saved[i].viewID, saved[i].ownerId, saved[i].instantiationId, saved[i].instantiationData);
        }
        foreach (PhotonView view in copy.GetComponentsInChildren<PhotonView>(true))
            view.viewID = view.viewID;
        instantiated.Add(copy);
        var info = new PhotonMessageInfo(PhotonNetwork.player, Time.time, copy.GetComponent<PhotonView>() ?? copy.GetComponentInChildren<PhotonView>(true));
        foreach (UnityEngine.MonoBehaviour mb in copy.GetComponents<UnityEngine.MonoBehaviour>())
            EngineHost.Send(mb, "OnPhotonInstantiate", info);
        return copy;
    }

    /// <summary>Leaving a room destroys the objects PhotonNetwork made (PUN's cleanup).</summary>
    internal static void CleanUpInstantiated()
    {
        foreach (GameObject go in instantiated.ToList())
            if (go)
                UnityEngine.Object.Destroy(go);
        instantiated.Clear();
        allocatedViewIds.Clear();
    }
}
