/*
 * Runs the game's login, cloud save, leaderboard and analytics against PlayFabServer, which keeps
 * accounts, user data and statistics in memory for the test to seed and inspect. Each test starts
 * fresh and then launches the splash or menu, seeds accounts and data keyed by the device id or a
 * Game Center id, and waits for the asynchronous calls to finish. The merge tests put one progress
 * copy on the device under the "gdp" key and the other in the cloud under "data", launch, and read
 * back what was saved locally. Other tests listen on EventManager events to count which success or
 * failure paths ran.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PlayFab;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>Login, cloud save and leaderboard through the PlayFab stand-in, and the analytics posts.</summary>
public class OnlineServicesTests
{
    public OnlineServicesTests()
    {
        // Each test instance resets the engine, saved prefs and server state.
        TestHost.Fresh();
    }

    static EventManager Events => UnitySingletonPersistent<EventManager>.Instance;
    static OnlineServicesManager Online => UnitySingletonPersistent<OnlineServicesManager>.Instance;
    /// <summary>
    /// The device id is the custom id the login uses outside iPhone.
    /// </summary>
    static string Device => SystemInfo.deviceUniqueIdentifier;

    /// <summary>The splash built (managers awake), not yet started: the test may listen first.</summary>
    static void Splash()
    {
        // Loads the scene without running frames, so listeners can be added before any login
        // starts.
        EngineHost.LoadSceneNow(Scenes.Splash);
    }

    static GameDataParameters Progress(int coins, params int[] stageScores)
    {
        var stats = new GameDataParameters { coins = coins };
        for (int i = 0; i < stageScores.Length; i++)
            stats.level.Stages.Add(new StageLevel { level = i + 1, score = stageScores[i] });
        return stats;
    }

    /// <summary>A known account whose cloud copy is cloud, on a device holding device: launched and
    /// left to merge. Returns the progress saved on the device.</summary>
    static GameDataParameters LaunchKnown(GameDataParameters device, GameDataParameters cloud)
    {
        // Registering the device id makes the launch find an existing account rather than creating
        // one.
        string id = PlayFabServer.AddPlayerWithCustomId(Device);
        PlayFabServer.SetUserData(id, "data", JsonConvert.SerializeObject(cloud));
        PlayerPrefs.SetString("gdp", JsonConvert.SerializeObject(device));
        TestHost.Launch();
        // Half a second is enough for the login and the merge to finish.
        EngineHost.Run(0.5f);
        return JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("gdp"));
    }

    static void PotEveryMarble()
    {
        // At most ten shots; it returns as soon as no marble is marked as the target.
        for (int shot = 0; shot < 10; shot++)
        {
            EnemyKanchay target = Object.FindObjectsOfType<EnemyKanchay>().FirstOrDefault(e => e.isTargetBall);
            if (target == null) return;
            TestHost.Run("swipe 400 300 400 450", "wait 0.2", "contact defaultkancha " + target.name, "rest defaultkancha",
                "wait 2", "trigger _hole defaultkancha", "wait 3");
        }
    }

    // ---- one per job ----

    [Fact]
    public void AFirstLaunchCreatesAnAccountAndTheMenuComesUpWithoutItsLoader()
    {
        Splash();
        int created = 0, known = 0;
        Events.OnNewUserCreatedEvent.AddListener(() => created++);
        Events.OnUserAlreadyExistEvent.AddListener(() => known++);
        EngineHost.Run(2.5f);

        Assert.Equal((1, 0), (created, known));
        Assert.True(Online.IsLogin);
        Assert.NotNull(PlayFabServer.FindPlayerByCustomId(Device));
        // The menu's loader under Canvas is off once the login is done.
        Assert.False(TestHost.Find("Canvas").transform.Find("Loader").gameObject.activeSelf);
    }

    [Fact]
    public void CompletingALevelUploadsTheProgressAndPostsTheTotalScore()
    {
        TestHost.ToMenu();
        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/KanchaInfo/Play", "wait 2");
        PotEveryMarble();                                   // the tutorial: level 1, then stage 2 added
        TestHost.Run("click UICanvas/TutorialCompleted/Next", "wait 2");
        PotEveryMarble();                                   // level 2, all tries left: the celebration
        TestHost.Run("wait 4");

        string me = PlayFabServer.FindPlayerByCustomId(Device);
        Assert.True(TestHost.Find("UICanvas/LevelCompleted").activeSelf);
        // The uploaded cloud data is the same JSON string as the local save.
        Assert.Equal(PlayerPrefs.GetString("gdp"), PlayFabServer.GetUserData(me, "data"));
        int total = PlayFabManager.Stats.level.Stages.Sum(s => s.score);
        Assert.True(total > 0);
        // The total score is the sum of the stage scores and is also posted as the Scores
        // statistic.
        Assert.Equal(total, PlayFabManager.Stats.score);
        Assert.Equal(total, PlayFabServer.GetStatistic(me, "Scores"));
    }

    [Fact]
    public void AKnownAccountsCloudCopyWithMoreCoinsAndLevelsIsKeptOnTheDeviceAndUploaded()
    {
        // The device holds 120 coins and 3 stages, the cloud 300 and 5; the larger of each wins.
        GameDataParameters saved = LaunchKnown(Progress(120, 0, 0, 0), Progress(300, 0, 0, 0, 0, 0));

        Assert.Equal(300, saved.coins);
        Assert.Equal(5, saved.level.Stages.Count);
        Assert.Equal(300, PlayFabManager.Stats.coins);
        Assert.Equal(PlayerPrefs.GetString("gdp"), PlayFabServer.GetUserData(PlayFabServer.FindPlayerByCustomId(Device), "data"));
        // The login also gives the known account a display name and stores it on both sides.
        Assert.Equal("Jordan", PlayFabServer.GetDisplayName(PlayFabServer.FindPlayerByCustomId(Device)));
        Assert.Equal("Jordan", OnlineServicesManager.Instance.DisplayName);
    }

    [Fact]
    public void TheLeaderboardListsTheHigherScoreFirstWithNamesAndReenablesTheButton()
    {
        PlayFabServer.AddPlayerWithCustomId(Device);       // known: the login names it Jordan
        TestHost.Launch();
        EngineHost.Run(2.5f);
        Online.UpdatePlayerStat("Scores", 40);
        string other = PlayFabServer.AddPlayerWithCustomId("another-phone", "Asha");
        PlayFabServer.SetStatistic(other, "Scores", 90);
        List<PlayerData> rows = null;
        Events.OnLeaderboardReadyEvent.AddListener((stat, list) => rows = list);

        Singleton.Instance.LoadScene("MainMenu");           // the menu entered again asks for the board
        EngineHost.Run(0.5f);

        // Rows are ordered by score, highest first, with zero-based positions.
        Assert.Equal(new[] { ("Asha", 0, 90), ("Jordan", 1, 40) }, rows.Select(r => (r.DisplayName, r.Position, r.Score)));
        Assert.True(Online.IsLeaderboardReady);
        Assert.True(TestHost.Find<UnityEngine.UI.Button>("Canvas/Menu/Leaderboard").interactable);
    }

    [Fact]
    public void TheLeaderboardPanelShowsARowPerPlayerInPlaceOfTheLastBoard()
    {
        PlayFabServer.SetStatistic(PlayFabServer.AddPlayerWithCustomId("phone-2", "Asha"), "Scores", 90);
        TestHost.Launch();
        EngineHost.Run(2.5f);
        PlayFabServer.SetStatistic(PlayFabServer.AddPlayerWithCustomId("phone-3", "Sam"), "Scores", 20);
        // The board is fetched again so that the later third player is included.
        Online.GetLeaderboard("Scores");                    // asked again, as the menu does when a login ends
        TestHost.Run("wait 0.5", "click Canvas/Menu/Leaderboard");

        Transform content = TestHost.Find("Canvas/Leaderboard/Scroll/Content").transform;
        string Cell(int row, string column) => content.GetChild(row).Find(column).GetComponent<UnityEngine.UI.Text>().text;
        Assert.Equal(2, content.childCount);
        // The panel numbers rows from 1 and holds exactly one row for each listed player.
        Assert.Equal(new[] { ("1", "Asha", "90"), ("2", "Sam", "20") }, Enumerable.Range(0, 2).Select(r => (Cell(r, "Position"), Cell(r, "Name"), Cell(r, "Score"))));
    }

    [Fact]
    public void TheAnalyticsCountLaunchesAndThePhotonTokenIsKept()
    {
        PlayerPrefs.SetInt("GameStart", 4);
        TestHost.Launch();
        EngineHost.Step();

        var post = Analytics.Events.Last(e => e.name == "GameStart");
        // The stored launch count of 4 goes up by one, and the new value is both posted and saved.
        Assert.Equal(5, post.data["GameStartData"]);
        Assert.Equal(5, PlayerPrefs.GetInt("GameStart"));

        Online.PhotonAuthentication();
        EngineHost.Step();
        // Photon authentication stores a non-empty token once logged in.
        Assert.False(string.IsNullOrEmpty(Online.PhotonAuthCode));
    }

    // ---- the login's branches ----

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void OnIPhoneTheLoginGoesThroughGameCenter(bool known)
    {
        // In the known case an account already exists for the Game Center id.
        if (known) PlayFabServer.AddPlayerWithGameCenterId(Social.localUser.id);
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            Splash();
            int created = 0, existing = 0;
            Events.OnNewUserCreatedEvent.AddListener(() => created++);
            Events.OnUserAlreadyExistEvent.AddListener(() => existing++);
            EngineHost.Run(0.5f);

            string id = PlayFabServer.FindPlayerByGameCenterId(Social.localUser.id);
            Assert.Equal(known ? (0, 1) : (1, 0), (created, existing));
            Assert.True(Online.IsLogin);
            Assert.Null(PlayFabServer.FindPlayerByCustomId(Device));
            // No account is made for the device id, and only a known account gets the Game Center
            // user name as its display name.
            Assert.Equal(known ? Social.localUser.userName : null, PlayFabServer.GetDisplayName(id));
        }
        finally
        {
            // The platform is restored even on failure, so later tests run as Android.
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Fact]
    public void OnIPhoneAKnownAccountsCloudCopyIsMergedAfterTheGameCenterLogin()
    {
        PlayFabServer.SetUserData(PlayFabServer.AddPlayerWithGameCenterId(Social.localUser.id), "data", JsonConvert.SerializeObject(Progress(300, 0)));
        Application.platform = RuntimePlatform.IPhonePlayer;
        try
        {
            TestHost.Launch();
            EngineHost.Run(0.5f);
            // The cloud's 300 coins are merged into the local progress after the Game Center
            // login.
            Assert.Equal(300, PlayFabManager.Stats.coins);
        }
        finally
        {
            Application.platform = RuntimePlatform.Android;
        }
    }

    [Theory]
    [InlineData("new")]
    [InlineData("known")]
    [InlineData("failed")]
    public void TheMenuHidesItsLoaderWhateverTheLoginAnswers(string answer)
    {
        TestHost.ToMenu();
        GameObject loader = TestHost.Find("Canvas").transform.Find("Loader").gameObject;
        loader.SetActive(true);
        string me = PlayFabServer.FindPlayerByCustomId(Device);
        PlayFabServer.SetUserData(me, "data", JsonConvert.SerializeObject(Progress(300, 0)));
        // Resetting the server removes the account, so the login creates a new one; the failed
        // case fails the next login.
        if (answer == "new") PlayFabServer.Reset();
        if (answer == "failed") PlayFabServer.FailNextLogin();

        Online.LoginInEditor();
        TestHost.Run("wait 0.5");

        Assert.False(loader.activeSelf);
        // A known account's cloud coins reach the menu's coin display.
        Assert.Equal(answer == "known" ? "300" : "0", TestHost.Find<UnityEngine.UI.Text>("Canvas/Menu/Coins/Amount").text);
    }

    // ---- the merge rules ----

    [Fact]
    public void EachFieldKeepsTheHigherValueWhicheverSideHoldsIt()
    {
        var one = Progress(0, 0);
        var other = Progress(0, 0);
        // Every public int and float field of the progress is covered, found by reflection.
        var fields = typeof(GameDataParameters).GetFields().Where(f => f.FieldType == typeof(int) || f.FieldType == typeof(float)).ToList();
        for (int i = 0; i < fields.Count; i++)
        {
            // Alternate: even fields higher in one copy, odd ones in the other.
            fields[i].SetValue(i % 2 == 0 ? one : other, System.Convert.ChangeType(10 + i, fields[i].FieldType));
            // Field i gets 10 + i on one side and 1 on the other, so the merged value must be 10 +
            // i.
            fields[i].SetValue(i % 2 == 0 ? other : one, System.Convert.ChangeType(1, fields[i].FieldType));
        }
        // firstTimePlay is true on one side only, and both orders must keep it true.
        other.firstTimePlay = true;

        // Once with one copy on the device and the other in the cloud, then the other way round.
        foreach (var (device, cloud) in new[] { (one, other), (other, one) })
        {
            TestHost.Fresh();
            GameDataParameters saved = LaunchKnown(device, cloud);
            foreach (var f in fields)
                Assert.True(System.Convert.ToInt32(f.GetValue(saved)) == 10 + fields.IndexOf(f), f.Name + " = " + f.GetValue(saved));
            Assert.True(saved.firstTimePlay);
        }
    }

    [Fact]
    public void StagesMergePairwiseAndTheLongerListIsKeptFromEitherSide()
    {
        var device = Progress(0, 50, 10, 70, 80);
        device.level.Stages[1].stars = 1;
        var cloud = Progress(0, 20, 60);
        cloud.level.Stages[1].stars = 3;

        // Stages are merged index by index: 50 against 20 and 10 against 60 give 50 and 60, and
        // the device's 70 and 80 have no partner so they are kept.
        var kept = LaunchKnown(device, cloud).level.Stages;
        Assert.Equal(new[] { 50, 60, 70, 80 }, kept.Select(s => s.score));
        // The second stage also keeps the higher stars value, 3 from the cloud.
        Assert.Equal(3, kept[1].stars);

        TestHost.Fresh();
        // With the sides swapped the result is the same.
        kept = LaunchKnown(cloud, device).level.Stages;
        Assert.Equal(new[] { 50, 60, 70, 80 }, kept.Select(s => s.score));
        Assert.Equal(3, kept[1].stars);
    }

    // ---- not logged in, and the failure events ----

    [Fact]
    public void AFailedLoginRaisesItsEventAndLaterCallsDoNothing()
    {
        PlayFabServer.FailNextLogin();
        Splash();
        int failed = 0, raised = 0;
        Events.OnLoginFailedEvent.AddListener(() => failed++);
        foreach (var e in new[] { Events.OnUpdateStatSucessEvent, Events.OnUpdateStatFailedEvent, Events.OnLeaderboardCallEvent,
                     Events.OnLeaderboardFailedToLoadEvent, Events.OnLeaderboardEmptyEvent, Events.OnUserCustomDataSendSuccesEvent,
                     Events.OnUserCustomDataSendFailedEvent, Events.OnUserCustomDataRecievingFailedEvent, Events.OnUserCustomDataEmptyEvent })
            e.AddListener(() => raised++);
        EngineHost.Run(2.5f);
        PlayFabServer.AddPlayerWithCustomId(Device);        // the account exists, but this session has no login

        Online.UpdatePlayerStat("Scores", 40);
        PlayFabManager.Stats.coins = 70;
        PlayFabManager.SaveToPlayerPref(true);
        Online.GetLeaderboard("Scores");
        Online.GetUserCustomData("data");
        Online.PhotonAuthentication();
        EngineHost.Run(0.5f);

        // Only the login failure was raised; the later calls raise neither success nor failure
        // events.
        Assert.Equal((1, 0), (failed, raised));
        Assert.False(Online.IsLogin);
        string me = PlayFabServer.FindPlayerByCustomId(Device);
        Assert.Null(PlayFabServer.GetStatistic(me, "Scores"));
        Assert.Empty(PlayFabServer.GetUserData(me));
        Assert.Null(Online.PhotonAuthCode);
        // The local save still works without a login.
        Assert.Contains("\"coins\":70", PlayerPrefs.GetString("gdp"));
    }

    [Fact]
    public void CallsTheServerRefusesRaiseTheirFailureEvents()
    {
        TestHost.ToMenu();
        PlayFabServer.LogOut();                             // the server ends the session
        var raised = new List<string>();
        Events.OnUpdateStatFailedEvent.AddListener(() => raised.Add("stat"));
        Events.OnLeaderboardFailedToLoadEvent.AddListener(() => raised.Add("leaderboard"));
        Events.OnUserCustomDataSendFailedEvent.AddListener(() => raised.Add("send"));
        Events.OnUserCustomDataRecievingFailedEvent.AddListener(() => raised.Add("receive"));

        Online.UpdatePlayerStat("Scores", 40);
        Online.GetLeaderboard("Scores");
        PlayFabManager.SaveToPlayerPref(true);
        Online.GetUserCustomData("data");
        EngineHost.Step();

        // Each refused call raises its own failure event, in the order the calls were made.
        Assert.Equal(new[] { "stat", "leaderboard", "send", "receive" }, raised);
        Assert.False(Online.IsLeaderboardReady);
    }

    [Fact]
    public void AnEmptyBoardRaisesItsEventAndListsNobody()
    {
        Splash();
        int empty = 0, ready = 0;
        Events.OnLeaderboardEmptyEvent.AddListener(() => empty++);
        Events.OnLeaderboardReadyEvent.AddListener((s, l) => ready++);
        EngineHost.Run(2.5f);                               // the menu asks for the board once logged in

        // An empty board raises only the empty event and leaves the board not ready.
        Assert.Equal((1, 0), (empty, ready));
        Assert.False(Online.IsLeaderboardReady);
        // The leaderboard button is still enabled after an empty answer.
        Assert.True(TestHost.Find<UnityEngine.UI.Button>("Canvas/Menu/Leaderboard").interactable);
    }
}
