// Stand-in for Photon PUN classic's PhotonPlayer: a plain stand-in written for this project. One is the
// local client (PhotonNetwork.player); the others are remote players the host adds (PhotonHost).
public class PhotonPlayer
{
    string nickName = "";

    internal PhotonPlayer(bool isLocal, int id, string nickName)
    {
        IsLocal = isLocal;
        ID = id;
        this.nickName = nickName ?? "";
    }

    /// <summary>The actor number in the current room (-1 for the local client outside a room).</summary>
    public int ID { get; internal set; }

    public string NickName
    {
        get { return nickName; }
        set { nickName = value ?? ""; }
    }

    /// <summary>The old name of NickName.</summary>
    public string name
    {
        get { return NickName; }
        set { NickName = value; }
    }

    /// <summary>The user id (the local one is PhotonNetwork.AuthValues.UserId, when set).</summary>
    public string UserId { get; internal set; }

    public bool IsLocal { get; private set; }

    public bool isLocal
    {
        get { return IsLocal; }
    }

    public bool IsMasterClient
    {
        get { return PhotonNetwork.inRoom && PhotonNetwork.masterClient == this; }
    }

    public bool isMasterClient
    {
        get { return IsMasterClient; }
    }

    /// <summary>The player with this actor number in the current room, or null.</summary>
    public static PhotonPlayer Find(int ID)
    {
        foreach (PhotonPlayer p in PhotonNetwork.playerList)
            if (p.ID == ID)
                return p;
        return null;
    }

    public override bool Equals(object obj)
    {
        var other = obj as PhotonPlayer;
        return other != null && other.ID == ID && other.IsLocal == IsLocal;
    }

    public override int GetHashCode()
    {
        return ID;
    }

    public override string ToString()
    {
        return string.Format("#{0:00} '{1}'{2}", ID, NickName, IsMasterClient ? "(master)" : "");
    }
}
