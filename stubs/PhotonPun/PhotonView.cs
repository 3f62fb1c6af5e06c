// Stand-in for Photon PUN classic's PhotonView, PhotonTargets, PunRPC and PhotonMessageInfo: a plain
// stand-in written for this project. RPC runs [PunRPC] methods here for targets that include this
// client and records every RPC sent in PhotonHost.SentRpcs (there is nobody else here to get them).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>Marks a method that may be called by RPC.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer,
}

/// <summary>Who sent an RPC (or instantiated an object), and through which view.</summary>
public struct PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly PhotonView photonView;
    public readonly double timestamp;

    public PhotonMessageInfo(PhotonPlayer player, double timestamp, PhotonView view)
    {
        sender = player;
        photonView = view;
        this.timestamp = timestamp;
    }

    public override string ToString()
    {
        return string.Format("[PhotonMessageInfo: Sender='{1}' Senttime={0}]", timestamp, sender);
    }
}

public class PhotonView : UnityEngine.MonoBehaviour
{
    static readonly Dictionary<int, PhotonView> views = new Dictionary<int, PhotonView>();

    [SerializeField]
    int viewIdField;

    /// <summary>The actor number of the owner; 0: the room owns it (a scene object).</summary>
    public int ownerId;

    /// <summary>The data given to PhotonNetwork.Instantiate / InstantiateSceneObject.</summary>
    public object[] instantiationData;

    /// <summary>The first view id of the object when PhotonNetwork made it; 0 otherwise.</summary>
    public int instantiationId;

    bool awakened;

    public int viewID
    {
        get { return viewIdField; }
        set
        {
            viewIdField = value;
            if (value != 0)
                views[value] = this;
        }
    }

    /// <summary>The actor number that made this view id (view id / 1000).</summary>
    public int CreatorActorNr
    {
        get { return viewIdField / PhotonNetwork.MAX_VIEW_IDS; }
    }

    public bool isSceneView
    {
        get { return CreatorActorNr == 0; }
    }

    public PhotonPlayer owner
    {
        get { return PhotonPlayer.Find(ownerId); }
    }

    public int OwnerActorNr
    {
        get { return ownerId; }
    }

    /// <summary>The owner is a player in the current room.</summary>
    public bool isOwnerActive
    {
        get { return ownerId != 0 && PhotonPlayer.Find(ownerId) != null; }
    }

    /// <summary>Ours: we own it, or its owner is not in the room and we are the master client.</summary>
    public bool isMine
    {
        get { return ownerId == PhotonNetwork.player.ID || (!isOwnerActive && PhotonNetwork.isMasterClient); }
    }

    void Awake()
    {
        awakened = true;
        if (viewIdField != 0)
            views[viewIdField] = this;
    }

    /// <summary>Makes another player the owner (the others are told; here it is only set).</summary>
    public void TransferOwnership(int newOwnerId)
    {
        ownerId = newOwnerId;
    }

    public void TransferOwnership(PhotonPlayer newOwner)
    {
        TransferOwnership(newOwner == null ? 0 : newOwner.ID);
    }

    /// <summary>Calls the [PunRPC] method on this view's object for the given targets. Every RPC is
    /// recorded in PhotonHost.SentRpcs; All/AllBuffered/AllViaServer/AllBufferedViaServer also run
    /// here at once, MasterClient runs here when we are the master, Others only is recorded. Outside
    /// a room nothing is sent or run (PUN drops it with a warning).</summary>
    public void RPC(string methodName, PhotonTargets target, params object[] parameters)
    {
        if (parameters == null)
            parameters = new object[] { null };
        if (!PhotonNetwork.inRoom)
        {
            Debug.LogWarning("RPC \"" + methodName + "\" not sent: the client is not in a room.");
            return;
        }
        PhotonHost.RecordRpc(viewID, methodName, target, parameters);
        bool runHere;
        switch (target)
        {
            case PhotonTargets.Others:
            case PhotonTargets.OthersBuffered:
                runHere = false;
                break;
            case PhotonTargets.MasterClient:
                runHere = PhotonNetwork.isMasterClient;
                break;
            default:
                runHere = true;
                break;
        }
        if (runHere)
            ExecuteRpc(methodName, parameters, PhotonNetwork.player);
    }

    /// <summary>Runs the [PunRPC] methods named methodName on every component of this view's object
    /// that has one taking these arguments (and a PhotonMessageInfo last, if it takes one).</summary>
    internal bool ExecuteRpc(string methodName, object[] args, PhotonPlayer sender)
    {
        if (!this || gameObject == null)
            return false;
        bool found = false;
        foreach (UnityEngine.MonoBehaviour mb in gameObject.GetComponents<UnityEngine.MonoBehaviour>())
        {
            if (!mb)
                continue;
            object[] pass;
            MethodInfo method = FindRpcMethod(mb.GetType(), methodName, args, out pass);
            if (method == null)
                continue;
            found = true;
            if (pass.Length > 0 && method.GetParameters().Last().ParameterType == typeof(PhotonMessageInfo) && pass.Length == args.Length + 1)
                pass[pass.Length - 1] = new PhotonMessageInfo(sender, Time.time, this);
            try
            {
                object result = method.Invoke(mb, pass);
                if (result is IEnumerator routine && mb.isActiveAndEnabled)
                    mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                EngineHost.LogException(e.InnerException ?? e);
            }
        }
        if (!found)
            Debug.LogError("PhotonView with ID " + viewID + " has no method \"" + methodName + "\" marked with the [PunRPC] attribute that takes "
                + args.Length + " argument(s): " + string.Join(", ", args.Select(a => a == null ? "null" : a.GetType().Name)));
        return found;
    }

    static MethodInfo FindRpcMethod(Type type, string name, object[] args, out object[] pass)
    {
        pass = null;
        for (Type t = type; t != null && t != typeof(UnityEngine.MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name != name || !m.IsDefined(typeof(PunRPC), true) || m.IsGenericMethodDefinition)
                    continue;
                ParameterInfo[] ps = m.GetParameters();
                bool withInfo = ps.Length == args.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo);
                if (ps.Length != args.Length && !withInfo)
                    continue;
                var converted = new object[ps.Length];
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++)
                    ok = TryConvert(args[i], ps[i].ParameterType, out converted[i]);
                if (!ok)
                    continue;
                pass = converted;
                return m;
            }
        }
        return null;
    }

    static bool TryConvert(object value, Type type, out object result)
    {
        result = value;
        if (value == null)
            return !type.IsValueType || Nullable.GetUnderlyingType(type) != null;
        if (type.IsInstanceOfType(value))
            return true;
        try
        {
            if (type.IsEnum)
            {
                result = value is string s ? Enum.Parse(type, s) : Enum.ToObject(type, value);
                return true;
            }
            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                result = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
        }
        catch (Exception)
        {
        }
        return false;
    }

    /// <summary>The PhotonView on the component's object.</summary>
    public static PhotonView Get(Component component)
    {
        return component == null ? null : component.GetComponent<PhotonView>();
    }

    public static PhotonView Get(GameObject gameObj)
    {
        return gameObj == null ? null : gameObj.GetComponent<PhotonView>();
    }

    /// <summary>The live view with this id, or null.</summary>
    public static PhotonView Find(int viewID)
    {
        PhotonView view;
        if (views.TryGetValue(viewID, out view) && view && view.awakened && view.viewIdField == viewID)
            return view;
        foreach (PhotonView v in UnityEngine.Object.FindObjectsOfType<PhotonView>())
        {
            if (v.viewIdField == viewID)
            {
                views[viewID] = v;
                return v;
            }
        }
        return null;
    }

    /// <summary>Sets the ids without registering the view (on a prefab, around PhotonNetwork.Instantiate).</summary>
    internal void SetQuiet(int id, int owner, int instId, object[] data)
    {
        viewIdField = id;
        ownerId = owner;
        instantiationId = instId;
        instantiationData = data;
    }

    internal static bool InUse(int viewID)
    {
        return Find(viewID) != null;
    }

    internal static void ClearRegistry()
    {
        views.Clear();
    }

    public override string ToString()
    {
        return string.Format("View ({0}) {1} (scene: {2})", viewID, gameObject != null ? gameObject.name : "GO==null", isSceneView);
    }
}
