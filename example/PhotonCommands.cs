using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's Photon commands: the opponent joins or leaves the room, sends an RPC, and the RPCs
/// the game sent to others are listed.
/// </summary>
public static class PhotonCommands
{
    public static bool Run(string verb, string[] a, TextWriter output)
    {
        if (verb != "photon") return false;
        switch (a[0])
        {
            case "join":
                PhotonHost.AddRemotePlayer(a[1]);
                break;
            case "leave":
                PhotonHost.RemoveRemotePlayer(PhotonHost.FindRemotePlayer(a[1]));
                break;
            case "rpc":
                PhotonHost.DeliverRpc(int.Parse(a[1]), a[2], a.Skip(3).Select(Argument).ToArray());
                break;
            case "sent":
                foreach (var rpc in PhotonHost.SentRpcs) output.WriteLine(rpc);
                PhotonHost.SentRpcs.Clear();
                break;
            default:
                output.WriteLine("? photon join|leave|rpc|sent");
                break;
        }
        return true;
    }

    /// <summary>An RPC argument: true/false, a whole number, a number, x,y,z, or text.</summary>
    static object Argument(string s)
    {
        if (bool.TryParse(s, out bool b)) return b;
        if (int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) return i;
        if (float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) return f;
        string[] v = s.Split(',');
        if (v.Length == 3 && v.All(p => float.TryParse(p, NumberStyles.Float, CultureInfo.InvariantCulture, out _)))
            return new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), float.Parse(v[2], CultureInfo.InvariantCulture));
        return s;
    }
}
