/*
 * Drives whole online 1v1 matches from the menu through PhotonHost, which records every RPC we
 * send and lets a test join, leave or call RPCs as the opponent, then checks the match UI, the
 * coins and the RPC log. Each test starts at the menu, a random match costs 10 coins, a win pays
 * 20 back and a tie counts as a loss. Helpers chain into each other: ToRandomMatch opens a room,
 * MatchWithRival adds the opponent and empties the RPC log, and WePot plays one called turn. The
 * last tests cover GameData's byte format and the PUN sample scripts in a bare room.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Online 1v1 matches through the Photon stand-in, the host playing the opponent; GameData's
/// ball states; the PUN sample scripts.</summary>
public class MultiplayerTests
{
    /// <summary>
    /// xUnit builds a new instance for every test, so each test starts from the menu.
    /// </summary>
    public MultiplayerTests()
    {
        TestHost.ToMenu();
    }

    static MultiplayerManager Match => MultiplayerManager.Instance;

    /// <summary>
    /// Reads the Text on the info window's first child, where the turn prompts appear.
    /// </summary>
    static string Info => Match.InfoWindow.transform.GetChild(0).GetComponent<Text>().text;

    /// <summary>
    /// Formats each recorded RPC as its method and comma-joined arguments, trimmed so that an RPC
    /// with no arguments matches its bare name.
    /// </summary>
    static string[] Sent() => PhotonHost.SentRpcs.Select(r => (r.Method + " " + string.Join(",", r.Args)).Trim()).ToArray();

    /// <summary>The menu's multiplayer button, then GameSelection's random match.</summary>
    static void ToRandomMatch(int coins = 20)
    {
        // The coins are set before the click because starting the match takes 10 of them.
        PlayFabManager.Stats.coins = coins;
        TestHost.Run("click Canvas/Menu/Multiplayer", "wait 1", "click UICanvas/Menu/Random", "wait 1");
    }

    /// <summary>A random match in our room that Rival joins: we are the master and Rival calls first.</summary>
    static void MatchWithRival()
    {
        ToRandomMatch();
        TestHost.Run("photon join Rival", "wait 1");
        // The log is emptied so that later assertions see only RPCs caused by the test itself, not
        // the spawn and timer RPCs sent at the start.
        PhotonHost.SentRpcs.Clear();
    }

    /// <summary>Rival calls the marble for us; we hit it, then pot the striker.</summary>
    static void WePot(string kancha)
    {
        // The opponent calls the marble on view 1001; our first swipe hits it and the striker
        // comes to rest, then a second swipe sends the striker into a hole, which scores 5 for us.
        TestHost.Run("photon rpc 1001 SelectTargetKancha " + kancha, "wait 0.6", "swipe 300 200 300 600", "wait 0.1",
            "contact defaultkancha " + kancha, "rest defaultkancha", "wait 1.5",
            "swipe 300 200 300 600", "wait 0.1", "trigger _hole defaultkancha", "wait 2");
    }

    /// <summary>
    /// Finds a marble by the name of its second child, which is where the kancha names such as
    /// kancha3 sit.
    /// </summary>
    static GameObject Body(string kancha) => GameManagerController.Instance.Kanchayspawner.kanchayList.Single(k => k.transform.GetChild(1).name == kancha);

    [Fact]
    public void ARandomMatchFromTheMenuIsReadyWhenASecondPlayerJoins()
    {
        ToRandomMatch();
        Assert.Equal(Singleton.GameType.Multiplayer, Singleton.Instance.Type);
        Assert.Equal(Singleton.GameMode.Random, Singleton.Gamemode);
        Assert.True(PhotonNetwork.inRoom);
        Assert.Equal("Waiting For Player...", TestHost.Find<Text>("UICanvas/Loader/Status").text);

        TestHost.Run("photon join Rival", "wait 1");

        Assert.False(Match.Loader.activeSelf);
        Assert.StartsWith("Guest", Match.P1Name.text);
        // Starting the match took 10 of the 20 coins.
        Assert.Equal(10, PlayFabManager.Stats.coins);
        var spawned = PhotonHost.SentRpcs.Where(r => r.Method == "SpawnKanchaForMultiplayer").ToList();
        // As master we spawn all eight marbles and send their view ids 1001 to 1008 as each RPC's
        // second argument.
        Assert.Equal(Enumerable.Range(1001, 8), spawned.Select(r => (int)r.Args[1]));
        foreach (var rpc in spawned)
            Assert.Equal((Vector3)rpc.Args[2], PhotonView.Find((int)rpc.Args[1]).transform.parent.position);
        Assert.Equal(UIKanchaSelection.SelectionType.Manual, UIKanchaSelection.Selectiontype);
        // Input stays off because the opponent calls first.
        Assert.True(GameManagerController.Instance.InputController.InputDisbaled);
        Assert.Equal("Wait for Kancha to be Called by the Opponent", Info);
    }

    [Fact]
    public void AnInvitedFacebookFriendJoiningStartsTheMatchInTheGameScene()
    {
        Facebook.Unity.FacebookHost.SetProfile("555", "Alice", "Lahore", ("701", "Bob"));
        PlayFabManager.Stats.coins = 20;
        // The invite joins a room in GameScene that stays waiting until the friend joins.
        TestHost.Run("click Canvas/Menu/Multiplayer", "click UICanvas/Menu/Facebook", "wait 0.1", "click UICanvas/Menu/Facebook",
            "click UICanvas/Friends/InvitePanel/Content/InviteTab(Clone)/Invite", "wait 0.5");
        Assert.Equal("GameScene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(PhotonNetwork.inRoom);

        TestHost.Run("photon join Bob", "wait 1");

        Assert.False(Match.Loader.activeSelf);
        Assert.Equal(10, PlayFabManager.Stats.coins);
        Assert.Equal(Enumerable.Range(1001, 8), PhotonHost.SentRpcs.Where(r => r.Method == "SpawnKanchaForMultiplayer").Select(r => (int)r.Args[1]));
    }

    [Fact]
    public void AloneInARandomRoomTheTimeoutPanelShowsAfter30Seconds()
    {
        ToRandomMatch();
        TestHost.Run("wait 29");
        // One second before the 30-second limit the timeout panel is still hidden.
        Assert.False(Match.Timeout.activeSelf);
        TestHost.Run("wait 1");
        Assert.True(Match.Timeout.activeSelf);
    }

    [Fact]
    public void InAnOpponentsRoomWeGetTheirMarblesAndCallFirst()
    {
        // The room has space for one more player, so the random match joins it and we are not its
        // master.
        PhotonHost.AddRoom("RivalRoom", "Rival").MaxPlayers = 2;
        ToRandomMatch();
        Assert.False(PhotonNetwork.isMasterClient);
        // Our input is live at once because in someone else's room we call first.
        Assert.False(GameManagerController.Instance.InputController.InputDisbaled);

        for (int i = 0; i < 8; i++)
            PhotonHost.DeliverRpc(1, "SpawnKanchaForMultiplayer", i, 1001 + i, new Vector3(1 + i % 6, 1, 2 + i), 1);
        TestHost.Run("wait 0.1");

        Assert.Equal(10, PlayFabManager.Stats.coins);
        Assert.Equal(new Vector3(2, 1, 3), PhotonView.Find(1002).transform.parent.position);
        // Once the marbles are in place we send StartTimerRpc with argument 2.
        Assert.Contains("StartTimerRpc 2", Sent());
        Assert.Equal("Tap to Call Kancha for Opponent to Hit.", Info);
    }

    [Fact]
    public void CallsSwipesHitsMissesAndPotsAreRelayedByRpc()
    {
        MatchWithRival();
        WePot("kancha3");
        Assert.Equal(new[] { "OnSwipeRpc", "PlayHitSound", "OnBallHitTargetRpc kancha3", "OnSwipeRpc", "OnBallPotRpc 5,kancha3" },
            Sent().Where(s => !s.StartsWith("PlayStrikeEffect")));
        Assert.Equal("5", Match.ShowPointsP1.text);
        // After our pot, control passes to us to call for the opponent, so the shooting input
        // stays off.
        Assert.True(GameManagerController.Instance.InputController.InputDisbaled);

        PhotonHost.SentRpcs.Clear();
        // This time the striker comes to rest without touching kancha4, so a miss is sent.
        TestHost.Run("photon rpc 1001 SelectTargetKancha kancha4", "wait 0.6", "swipe 300 200 300 600", "wait 0.1", "rest defaultkancha", "wait 1.5");
        Assert.Contains("OnBallMissRpc", Sent());
        Assert.Equal("Tap to Call Kancha for Opponent to Hit.", Info);

        // kancha5 is moved to a fixed place and the screen is tapped; the next assertion shows
        // this tap calls kancha5.
        TestHost.Run("move kancha5 2.5 1 9.5", "touch 250 950");
        Assert.Contains("SelectTargetKancha kancha5", Sent());
        Assert.True(GameManagerController.Instance.InputController.InputDisbaled);

        // When the opponent pots our called marble it scores on their side and the marble is
        // hidden.
        TestHost.Run("photon rpc 1001 OnBallPotRpc 5 kancha5");
        Assert.Equal("5", Match.ShowPointsP2.text);
        Assert.False(Body("kancha5").activeSelf);
        Assert.Equal("Tap to Call Kancha for Opponent to Hit.", Info);
    }

    [Fact]
    public void PottingTheLastMarbleFinishesTheMatchOnBothSides()
    {
        MatchWithRival();
        // The opponent pots kancha2 to kancha7 and sends a running total each time (5, 10 up to
        // 30), so their score ends at 30.
        for (int i = 2; i <= 7; i++)
            TestHost.Run("photon rpc 1001 OnBallPotRpc " + (5 * (i - 1)) + " kancha" + i);
        // Our pot of the last marble gives us only 5 against 30, so the finish is a loss and no
        // coins are paid.
        WePot("kancha1");

        Assert.Contains("OnMatchFinish", Sent());
        Assert.True(Match.MatchFinishWindow.activeSelf);
        Assert.Equal("You Loose!", Match.MatchStatus.text);
        Assert.Equal(10, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void TheHigherScoreWinsTwentyCoinsSavedAndATieCountsForTheOpponent()
    {
        MatchWithRival();
        // The result is decided from the two score texts, so the test writes them directly.
        Match.ShowPointsP1.text = "25";
        Match.ShowPointsP2.text = "10";
        TestHost.Run("photon rpc 1001 OnMatchFinish");
        Assert.Equal("You Win!", Match.MatchStatus.text);
        // A win adds 20 to the 10 left after the entry fee, giving 30, and that value is also
        // saved in the JSON under the "gdp" key.
        Assert.Equal(30, PlayFabManager.Stats.coins);
        Assert.Contains("\"coins\":30", PlayerPrefs.GetString("gdp"));

        Match.ShowPointsP1.text = "10";
        // Equal scores give the loss; the tally is one win and one loss, and the coins stay at 30.
        Match.ShowPointsP2.text = "10";
        TestHost.Run("photon rpc 1001 OnMatchFinish");
        Assert.Equal("You Loose!", Match.MatchStatus.text);
        Assert.Equal("1 - 1", Match.WinsStatus.text);
        Assert.Equal(30, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void ARematchStartsOnlyWhenBothAskAndEachPaysAgain()
    {
        MatchWithRival();
        TestHost.Run("photon rpc 1001 OnMatchFinish", "click UICanvas/MatchFinish/Rematch");
        Assert.Contains("Rematch", Sent());
        Assert.True(Match.MatchFinishWindow.activeSelf);
        // Asking alone sends the request but keeps the finish window and takes no coins.
        Assert.Equal(10, PlayFabManager.Stats.coins);
        TestHost.Run("photon rpc 1001 Rematch");
        Assert.False(Match.MatchFinishWindow.activeSelf);
        // Only the opponent's answering request starts the rematch, and that charges the 10 coins
        // again.
        Assert.Equal(0, PlayFabManager.Stats.coins);

        PlayFabManager.Stats.coins = 10;
        TestHost.Run("photon rpc 1001 OnMatchFinish", "photon rpc 1001 Rematch");
        // Here the opponent asks first and is shown in the info window; our click then starts the
        // match.
        Assert.Equal("Opponent wants to Rematch", Info);
        Assert.True(Match.MatchFinishWindow.activeSelf);
        TestHost.Run("click UICanvas/MatchFinish/Rematch");
        Assert.False(Match.MatchFinishWindow.activeSelf);
        Assert.Equal(0, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void TheOpponentLeavingEndsTheMatchInOurFavourUnlessItIsOver()
    {
        MatchWithRival();
        // A leave during play is a win for us: 30 coins, no rematch, and we leave the room.
        TestHost.Run("photon leave Rival", "wait 0.1");
        Assert.Equal("You Win!", Match.MatchStatus.text);
        Assert.Equal(30, PlayFabManager.Stats.coins);
        Assert.False(Match.RematchBtn.interactable);
        Assert.False(PhotonNetwork.inRoom);

        TestHost.ToMenu();
        MatchWithRival();
        // After the finish, a leave changes nothing but the info text and the rematch button; the
        // loss and 10 coins stay.
        TestHost.Run("photon rpc 1001 OnMatchFinish", "photon leave Rival", "wait 0.1");
        Assert.Equal("Opponent Not Available", Info);
        Assert.False(Match.RematchBtn.interactable);
        Assert.Equal("You Loose!", Match.MatchStatus.text);
        Assert.Equal(10, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void BackFromTheBackgroundWithNobodyLeftIsOurLoss()
    {
        MatchWithRival();
        // The connection drops before the pause, so on resume nobody is left and the match ends as
        // our loss without coin change.
        PhotonHost.DropConnection(DisconnectCause.DisconnectByClientTimeout);
        EngineHost.ApplicationPause(true);
        TestHost.Run("wait 5");
        EngineHost.ApplicationPause(false);
        TestHost.Run("wait 1.1");
        Assert.True(Match.MatchFinishWindow.activeSelf);
        Assert.Equal("You Loose!", Match.MatchStatus.text);
        Assert.Equal(10, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void BackFromTheBackgroundWhileWaitingForAnOpponentKeepsWaiting()
    {
        ToRandomMatch();
        EngineHost.ApplicationPause(true);
        EngineHost.ApplicationPause(false);
        // With no opponent yet, coming back must not end the match: no "-1" score, no exceptions,
        // still in the room.
        TestHost.Run("wait 1.1");
        Assert.NotEqual("-1", Match.ShowPointsP1.text);
        Assert.Empty(EngineHost.Exceptions);
        Assert.True(PhotonNetwork.inRoom);
    }

    [Fact]
    public void TheTurnTimerRunsOutAfterTwentySecondsAndTheOtherSideChoosesForcibly()
    {
        MatchWithRival();
        // After the opponent's pot it is our turn to call; at about 10 seconds the clock sound
        // starts.
        TestHost.Run("photon rpc 1001 OnBallPotRpc 5 kancha1", "wait 10.2");
        Assert.True(AudioManager.Instance.ClockSource.isPlaying);
        TestHost.Run("wait 9.6");
        // At 19.8 seconds nothing is forced yet; at 20.1 the other side is told to choose.
        Assert.DoesNotContain("OnForceKanchaSelection", Sent());
        TestHost.Run("wait 0.3");
        Assert.Contains("OnForceKanchaSelection", Sent());
        Assert.Equal("Waiting For Player...", Info);

        PhotonHost.SentRpcs.Clear();
        TestHost.Run("photon rpc 1001 OnForceKanchaSelection", "wait 0.6");
        // When the opponent forces us instead, we pick a marble ourselves and send its name as
        // SendKanchaSelection's first argument.
        string chosen = (string)PhotonHost.SentRpcs.Single(r => r.Method == "SendKanchaSelection").Args[0];
        Assert.True(Body(chosen).activeSelf);
        Assert.False(GameManagerController.Instance.InputController.InputDisbaled);
        Assert.False(Match.InfoWindow.activeSelf);
    }

    [Fact]
    public void TheMultiplayerButtonWithoutTenCoinsShowsTheOutOfCoinsPopup()
    {
        // One coin short of the 10 needed, so the menu stays and only the popup appears.
        PlayFabManager.Stats.coins = 9;
        TestHost.Run("click Canvas/Menu/Multiplayer", "wait 1");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.NotNull(TestHost.Find("Canvas/OutOfCoins"));
    }

    [Fact]
    public void BallStatesGoToBytesAndBack()
    {
        var striker = new GameObject("striker");
        striker.transform.position = new Vector3(1, 2, 3);
        var marbles = Enumerable.Range(0, 3).Select(i => new GameObject("m" + i)).ToList();
        marbles[0].transform.position = new Vector3(4, 5, 6);
        marbles[0].transform.rotation = new Quaternion(0, 0.6f, 0, 0.8f);
        marbles[1].SetActive(false);
        var sender = new GameData { mParticipantIdX = "abc" };
        sender.saveCurrentGameState(striker, marbles);
        // Only active objects are saved, striker first, so the inactive m1 is skipped.
        Assert.Equal(new[] { striker.transform.position, marbles[0].transform.position, marbles[2].transform.position }, sender.listOfBallPos.Select(b => b.pos));

        byte[] bytes = sender.ToBytes();
        // Three saved objects at 7 four-byte values each make 84 of the 92 bytes.
        Assert.Equal(4 + 1 + 3 + 3 * 7 * 4, bytes.Length);
        var receiver = new GameData();
        receiver.saveCurrentGameState(striker, marbles);
        var read = receiver.ReadFromBytes(bytes);
        Assert.Equal("abc", receiver.mParticipantIdX);
        // Index 1 is the first marble, because index 0 holds the striker.
        Assert.Equal(new Vector3(4, 5, 6), read[1].pos);
        Assert.Equal(0.6f, read[1].rotation.y);
    }

    [Fact]
    public void BytesWithAWrongHeaderAreRefused()
    {
        byte[] bytes = new GameData { mParticipantIdX = "abc" }.ToBytes();
        // Changing the first byte spoils the header, so reading must throw.
        bytes[0]++;
        Assert.Throws<UnsupportedMatchFormatException>(() => new GameData().ReadFromBytes(bytes));
    }

    /// <summary>A room of our own (we are its master) seen through a main camera with InputToEvent.</summary>
    static void DemoRoom()
    {
        // The tag lets Camera.main find this camera.
        var camera = new GameObject("Main Camera") { tag = "MainCamera" };
        camera.AddComponent<Camera>();
        camera.AddComponent<InputToEvent>();
        PhotonNetwork.CreateRoom("Demo");
        EngineHost.Step();
    }

    static GameObject Networked(string name, Vector3 at, System.Type script)
    {
        PhotonHost.RegisterPrefab(name, EngineHost.MakePrefab(name, go =>
        {
            // Each networked prefab gets a PhotonView, a sphere collider and the sample script
            // under test.
            go.AddComponent<PhotonView>();
            go.AddComponent<SphereCollider>();
            go.AddComponent(script);
        }));
        return PhotonNetwork.Instantiate(name, at, Quaternion.identity, 0);
    }

    [Fact]
    public void ThePunSampleScriptsDragAndDestroyTheirObjects()
    {
        DemoRoom();
        GameObject dragged = Networked("Dragged", new Vector3(2, 0, 3), typeof(ClickAndDrag));
        Input.AddTouch(new Vector2(200, 300), TouchPhase.Began);
        EngineHost.Step();
        // Fifty move frames at a fixed touch let the drag settle.
        for (int i = 0; i < 50; i++)
        {
            Input.AddTouch(new Vector2(300, 350), TouchPhase.Moved);
            EngineHost.Step();
        }
        Vector3 moved = dragged.transform.position - new Vector3(2, 0, 3);
        Assert.True(moved.x > 1 && moved.x < 10);
        // The screen move was (100, 50), and the object's world move keeps z at half of x.
        Assert.Equal(moved.x / 2, moved.z, 3);
        Input.AddTouch(new Vector2(300, 350), TouchPhase.Ended);
        EngineHost.Run(0.5f);
        // Half a second after release the object has not moved again.
        Assert.Equal(new Vector3(2, 0, 3) + moved, dragged.transform.position);

        GameObject tapped = Networked("Tapped", new Vector3(5, 0, 5), typeof(OnDoubleclickDestroy));
        int id = tapped.GetComponent<PhotonView>().instantiationId;
        // Two taps 0.3 seconds apart do not destroy; a third tap straight after the second does,
        // and its instantiation id is reported as destroyed.
        TestHost.Run("touch 500 500", "wait 0.3", "touch 500 500");
        Assert.True(tapped);
        TestHost.Run("touch 500 500");
        Assert.False(tapped);
        Assert.Equal(new[] { id }, PhotonHost.DestroyedInstantiations);
    }

    [Fact]
    public void ThePunSampleScriptsOnJoiningAndTheLoadersStatus()
    {
        var loader = new GameObject("Loader").AddComponent<Loader>();
        loader.Slide = new GameObject("Slide").AddComponent<Image>();
        loader.Images = Enumerable.Range(0, 3).Select(i => Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero)).ToArray();
        loader.Status = new GameObject("Status").AddComponent<Text>();
        new GameObject("Demo").AddComponent<Demo2DJumpAndRun>();
        PhotonHost.RegisterPrefab("Physics Box", EngineHost.MakePrefab("Physics Box", go => go.AddComponent<PhotonView>()));
        // After 5.01 seconds the loader shows the lobby status with the second of its three
        // images.
        EngineHost.Run(5.01f);
        Assert.Equal("JoinedLobby", loader.Status.text);
        Assert.Same(loader.Images[1], loader.Slide.sprite);

        DemoRoom();
        EngineHost.Step();
        Assert.Equal("Waiting For Player...", loader.Status.text);
        var boxes = Object.FindObjectsOfType<PhotonView>().Where(v => v.name == "Physics Box(Clone)").ToList();
        // Joining a room makes the jump-and-run sample create six Physics Box scene objects owned
        // by no player, one at (4.5, 3.5, 0).
        Assert.Equal(6, boxes.Count);
        Assert.All(boxes, b => Assert.True(b.isSceneView && b.ownerId == 0));
        Assert.Contains(boxes, b => b.transform.position == new Vector3(4.5f, 3.5f, 0));
        loader.gameObject.SetActive(false);
        // Turning the loader off resets its slide to the first image.
        Assert.Same(loader.Images[0], loader.Slide.sprite);

        var physics = new GameObject("Physics").AddComponent<OnAwakePhysicsSettings>();
        Assert.NotNull(physics.photonView);
    }
}
