using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ExitGames.Client.Photon.Chat;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's commands: what a player's finger, the physics engine and the remote services do to
/// the game. Objects are named by path ("Canvas/Menu/Play") or by name, with "#n" for the n-th
/// active object of that name. Every command but wait runs one frame after it.
/// </summary>
public class HostCommands
{
    readonly TextWriter output;

    public HostCommands(TextWriter output)
    {
        this.output = output;
    }

    public void Run(string line)
    {
        // Splitting on single spaces with RemoveEmptyEntries folds runs of spaces into one. A
        // blank line yields no words, so w[0] throws IndexOutOfRangeException, which is reported
        // like a missing argument.
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Three exception types become a "? message" reply: FormatException for bad numbers,
        // IndexOutOfRangeException for missing words, and ArgumentException for an unknown object
        // or key name. Any other exception reaches the caller.
        try
        {
            // Only the verb is lowercased; object names, keys and ids are matched as written.
            Execute(w[0].ToLowerInvariant(), w.Skip(1).ToArray());
        }
        catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
        {
            output.WriteLine("? " + e.Message);
        }
    }

    void Execute(string verb, string[] a)
    {
        // Every branch that breaks reaches the single Step at the end, so even show, scene and
        // pref cost a frame. wait returns early and leaves the timing to EngineHost.Run.
        switch (verb)
        {
            case "click":
                Button button = Find(a[0])?.GetComponent<Button>();
                if (button == null) output.WriteLine("no active button " + a[0]);
                else if (!button.Click()) output.WriteLine(a[0] + " is not interactable");
                break;
            case "touch":
                // A tap spans two frames: Began, a step, then Ended, which the Step after the
                // switch delivers.
                Input.AddTouch(Point(a, 0), TouchPhase.Began);
                EngineHost.Step();
                Input.AddTouch(Point(a, 0), TouchPhase.Ended);
                break;
            case "swipe":
                Vector2 from = Point(a, 0), to = Point(a, 2);
                Input.AddTouch(from, TouchPhase.Began);
                EngineHost.Step();
                // The Moved and Ended events each carry half the whole movement as delta. For
                // "swipe 100 100 300 500", Moved is at (200, 300) with delta (100, 200), and Ended
                // is at (300, 500) with the same delta, over three frames.
                Input.AddTouch((from + to) / 2, TouchPhase.Moved, (to - from) / 2);
                EngineHost.Step();
                Input.AddTouch(to, TouchPhase.Ended, (to - from) / 2);
                break;
            case "contact":
            case "trigger":
                // The phase word is optional and defaults to enter; Phase turns "exit" or "EXIT"
                // into "Exit". The last argument is true only for trigger.
                EngineHost.Contact(Need(a[0]), Need(a[1]), Phase(a.Length > 2 ? a[2] : "enter"), verb == "trigger");
                break;
            case "rest":
                Rigidbody body = Need(a[0]).GetComponent<Rigidbody>();
                body.velocity = Vector3.zero;
                body.angularVelocity = Vector3.zero;
                break;
            case "move":
                Need(a[0]).transform.position = new Vector3(Number(a[1]), Number(a[2]), Number(a[3]));
                break;
            case "key":
                Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), a[0], true));
                break;
            case "wait":
                EngineHost.Run(Number(a[0]));
                return;
            case "show":
                Show(a[0]);
                break;
            case "scene":
                output.WriteLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                break;
            case "pref":
                // GetInt is evaluated first and its text is passed as GetString's fallback. A
                // missing key prints "(none)" without reading either.
                output.WriteLine(a[0] + " = " + (PlayerPrefs.HasKey(a[0]) ? PlayerPrefs.GetString(a[0], PlayerPrefs.GetInt(a[0]).ToString()) : "(none)"));
                break;
            case "chat":
                // The message is the words after the target, rejoined with single spaces. Any
                // first word other than msg or status lists the private messages sent so far.
                if (a[0] == "msg") ChatHost.DeliverPrivateMessage(a[1], string.Join(" ", a.Skip(2)));
                else if (a[0] == "status") ChatHost.DeliverStatusUpdate(a[1], int.Parse(a[2]));
                else foreach (var m in ChatHost.SentPrivateMessages) output.WriteLine("chat to " + m.Target + ": " + m.Message);
                break;
            case "playfab":
                // Another player's statistic, posted from their own device: its first login makes the account.
                if (a[0] == "score") PlayFab.PlayFabServer.SetStatistic(PlayFab.PlayFabServer.AddPlayerWithCustomId(a[1], a[1]), a[2], int.Parse(a[3]));
                break;
            case "fb":
                if (a[0] == "profile") FacebookHost.SetProfile(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
                else if (a[0] == "friend") FacebookHost.AddFriend(a[1], string.Join(" ", a.Skip(2)));
                break;
            default:
                // The frame is stepped whether or not PhotonCommands took the verb.
                if (!PhotonCommands.Run(verb, a, output)) output.WriteLine("? unknown command " + verb);
                break;
        }
        EngineHost.Step();
    }

    static string Phase(string p) => char.ToUpperInvariant(p[0]) + p.Substring(1).ToLowerInvariant();

    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Vector2 Point(string[] a, int i) => new Vector2(Number(a[i]), Number(a[i + 1]));

    GameObject Need(string spec)
    {
        GameObject go = Find(spec);
        // A missing object becomes an ArgumentException, so Run prints "? no active object …".
        if (go == null) throw new ArgumentException("no active object " + spec);
        return go;
    }

    /// <summary>An active object by path or name; "name#n" is the n-th active one of that name, and
    /// "name#n/child" a child of it.</summary>
    public static GameObject Find(string spec)
    {
        // Only the text between the first and second '#' is read. For "Kancha#1/inner", below is
        // ["1", "inner"], which picks the second active Kancha (ElementAtOrDefault counts from
        // zero) in the order FindObjectsOfType returns, then its child inner. A count past the end
        // gives null.
        string[] parts = spec.Split('#');
        if (parts.Length == 1) return GameObject.Find(spec);
        string[] below = parts[1].Split('/', 2);
        GameObject nth = UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
            .Where(g => g.name == parts[0]).ElementAtOrDefault(int.Parse(below[0]));
        return below.Length == 1 || nth == null ? nth : nth.transform.Find(below[1])?.gameObject;
    }

    void Show(string spec)
    {
        GameObject go = Find(spec) ?? FindInactive(spec);
        if (go == null)
        {
            output.WriteLine(spec + ": not found");
            return;
        }
        string state = go.activeInHierarchy ? "active" : "inactive";
        // The Text may sit on a child, including an inactive one, so a button shows its label's
        // text.
        Text text = go.GetComponent<Text>() ?? go.GetComponentInChildren<Text>(true);
        Image image = go.GetComponent<Image>();
        Button button = go.GetComponent<Button>();
        Rigidbody body = go.GetComponent<Rigidbody>();
        AudioSource audio = go.GetComponent<AudioSource>();
        Cell cell = go.GetComponent<Cell>();
        output.WriteLine(spec + ": " + state
            + (text != null ? " text=\"" + text.text + "\"" : "")
            + (image != null && image.sprite != null ? " sprite=" + image.sprite.name : "")
            + (button != null ? " interactable=" + button.interactable : "")
            + (body != null ? " name=" + go.name + " mass=" + body.mass + " velocity=" + body.velocity : "")
            + (audio != null ? " clip=" + (audio.clip != null ? audio.clip.name : "none") + " playing=" + audio.isPlaying + " mute=" + audio.mute : "")
            + (cell != null ? " occupied=" + cell.isOccupied : "")
            + " position=" + go.transform.position);
    }

    /// <summary>A path whose last parts are inactive: found from the nearest active ancestor.</summary>
    static GameObject FindInactive(string path)
    {
        string[] parts = path.Split('/');
        // GameObject.Find sees only active objects, while Transform.Find also reaches inactive
        // children. The loop therefore tries the longest prefix first: for "Canvas/Menu/Play" it
        // looks for Play under Canvas/Menu, then for Menu/Play under Canvas. A one-part path skips
        // the loop and returns null.
        for (int i = parts.Length - 1; i > 0; i--)
        {
            GameObject top = GameObject.Find(string.Join("/", parts.Take(i)));
            Transform t = top?.transform.Find(string.Join("/", parts.Skip(i)));
            if (t != null) return t.gameObject;
        }
        return null;
    }
}
