/*
 * Drives the game's scenes through TestHost steps and EngineHost time steps, then checks what the
 * menus, panels, labels, effects, board cells and pools show or store. Each test first reaches a
 * known screen with ToMenu, ToSettings, ToGame or ToLevel, then mixes step strings (click a path,
 * wait seconds, press a key, move or trigger an object) with direct calls on the game's
 * singletons. Waits and EngineHost.Run add up game time, so each number in an assertion is a point
 * in time: an animation checked after 0.15 s and then after a further 0.4 s has been running for
 * 0.55 s in all.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static TestHost;

/// <summary>The scene components the start places: menus, settings, labels, effects and the rest.</summary>
public class ComponentTests
{
    /// <summary>
    /// Reaches an object under root by path through transform.Find; the tests use it for panels
    /// that start inactive, such as GameOver, Loader and Dialog.
    /// </summary>
    static GameObject Hidden(string root, string path) => GameObject.Find(root).transform.Find(path).gameObject;

    /// <summary>
    /// Sprite names are how the tests tell button states apart, such as enable_setting and
    /// disable_setting.
    /// </summary>
    static string SpriteOf(string path) => Find<Image>(path).sprite.name;

    static void ToSettings()
    {
        ToMenu();
        Run("click Canvas/Menu/Setting", "wait 1");
    }

    static void ToGame()
    {
        ToMenu();
        Run("click Canvas/Menu/Play", "wait 1");
    }

    /// <summary>
    /// The level is set before Play is pressed, so the scene built during the 2-second wait is that
    /// level.
    /// </summary>
    static void ToLevel(int level)
    {
        ToGame();
        LevelManger.instance.levelcount = level;
        Run("click UICanvas/KanchaInfo/Play", "wait 2");
    }

    [Fact]
    public void FansRevealAButtonEverySpeedAndHideOnASecondPress()
    {
        // The Setting button fans out SettingButtons over time: one at once, two by 0.15 s and all
        // five by 0.55 s, and the button stays non-interactable with the disable sprite until the
        // fan ends. A second press folds them away, and Share then opens the social fan with its
        // first button shown.
        ToMenu();
        LevelPanelUIEvents ui = LevelPanelUIEvents.instance;
        int Shown(GameObject[] buttons) => buttons.Count(b => b.activeSelf);

        Run("click Canvas/Menu/Setting");
        Assert.Equal(1, Shown(ui.SettingButtons));
        Assert.False(ui.Setting.interactable);
        Assert.Equal("disable_setting", SpriteOf("Canvas/Menu/Setting"));
        EngineHost.Run(0.15f);
        Assert.Equal(2, Shown(ui.SettingButtons));
        EngineHost.Run(0.4f);
        Assert.Equal(5, Shown(ui.SettingButtons));
        Assert.True(ui.Setting.interactable);

        Run("click Canvas/Menu/Setting", "click Canvas/Menu/Share");
        Assert.Equal(0, Shown(ui.SettingButtons));
        Assert.Equal("enable_setting", SpriteOf("Canvas/Menu/Setting"));
        Assert.Equal(1, Shown(ui.socialButtons));
    }

    [Fact]
    public void CompanyInfoSlidesOutAndLinksOpen()
    {
        // After the info panel has slid in for 1 s, TalvaZa ends at scale 1.55 and Facebook at x
        // -121, each checked to three decimals. Tapping TalvaZa, RateUs and MoreGames must open
        // three different URLs.
        ToSettings();
        Run("click Canvas/Menu/SettingButtons/Info", "wait 1");
        Assert.Equal(1.55f, Find("Canvas/CompanyInfo/TalvaZa").transform.localScale.x, 3);
        Assert.Equal(-121f, Find("Canvas/CompanyInfo/Facebook").transform.localPosition.x, 3);

        Run("click Canvas/CompanyInfo/TalvaZa", "click Canvas/Menu/Share", "wait 1",
            "click Canvas/Menu/SocialButtons/RateUs", "click Canvas/Menu/SocialButtons/MoreGames");
        Assert.Equal(3, Application.OpenedUrls.Distinct().Count());
    }

    [Fact]
    public void EscapeAsksBeforeQuittingAndTheAlertShowsItsMessage()
    {
        ToMenu();
        // Escape opens the quit confirmation instead of quitting. QuitRequested is set only by its
        // Yes, pressed after the alert, which shows the given message, has been dismissed with Ok
        // and destroyed.
        Run("key Escape");
        Assert.NotNull(Find("Canvas/QuitConfirmation"));

        LevelPanelUIEvents.instance.showAlertBox("No connection");
        Assert.Equal("No connection", Find<Text>("Canvas/AlertBox/info").text);
        Run("click Canvas/AlertBox/Ok", "click Canvas/QuitConfirmation/Yes");
        Assert.Null(Find("Canvas/AlertBox"));
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void AudioTogglesKeepSpritesAndSilenceWhatTheyName()
    {
        ToSettings();
        AudioManager audio = AudioManager.Instance;
        Assert.True(audio.soundSource.isPlaying);

        // Turning Sound and Music off must clear both flags, stop the music source and give both
        // buttons their disabled sprites. The OneShotCount check then shows that the following
        // clicks played no one-shot sound.
        Run("click Canvas/Menu/SettingButtons/Sound", "click Canvas/Menu/SettingButtons/Music");
        Assert.False(Singleton.isMusicOn || Singleton.isSoundOn || audio.soundSource.isPlaying);
        Assert.Equal("soundBtnDisabledImage", SpriteOf("Canvas/Menu/SettingButtons/Sound"));
        Assert.Equal("musicBtnDisabledImage", SpriteOf("Canvas/Menu/SettingButtons/Music"));
        int shots = audio.soundSource.OneShotCount;
        PlayFabManager.Stats.firstTimePlay = true; // past the tutorial, which hides the hud
        Run("click Canvas/Menu/Setting", "click Canvas/Menu/Play", "wait 1");
        Assert.Equal(shots, audio.soundSource.OneShotCount);

        // The game's pause panel starts with the same sprites and switches the same flags.
        Run("click UICanvas/Hud/Pause");
        // The pause Sound button starts disabled like the menu one, and a single press brings the
        // music flag back on and the source playing again.
        Assert.Equal("soundBtnDisabledImage", SpriteOf("UICanvas/Pause/Sound"));
        Run("click UICanvas/Pause/Sound");
        Assert.True(Singleton.isMusicOn && audio.soundSource.isPlaying);
        Assert.Equal("soundBtnEnabledImage", SpriteOf("UICanvas/Pause/Sound"));
    }

    [Fact]
    public void SelectionPanelKeepsTheModeAndDisablesItsButton()
    {
        ToSettings();
        // After 1.1 s the selection panel has slid to y -29.6. A fresh start keeps Auto, and its
        // button is disabled because it is the current mode; choosing Manual and Ok saves that
        // mode, and the panel is destroyed within the next 1.1 s.
        Run("click Canvas/Menu/SettingButtons/Selection", "wait 1.1");
        var mode = Find<UIKanchaSelection>("Canvas/KanchaSelectionPanel/_bg");
        Assert.Equal(-29.6f, mode.transform.localPosition.y, 3);
        Assert.Equal("Auto", PlayerPrefs.GetString("KanchaSelection"));
        Assert.False(mode.Auto.interactable);

        Run("click Canvas/KanchaSelectionPanel/_bg/Manual", "click Canvas/KanchaSelectionPanel/_bg/Ok", "wait 1.1");
        Assert.Null(Find("Canvas/KanchaSelectionPanel"));
        Assert.Equal("Manual", PlayerPrefs.GetString("KanchaSelection"));

        // Reloading the menu shows the panel reads the saved mode back, so Manual is now the
        // disabled button instead of Auto.
        EngineHost.LoadSceneNow("MainMenu");
        Run("click Canvas/Menu/Setting", "wait 1", "click Canvas/Menu/SettingButtons/Selection");
        mode = Find<UIKanchaSelection>("Canvas/KanchaSelectionPanel/_bg");
        Assert.True(mode.Auto.interactable && !mode.Manual.interactable);
    }

    [Fact]
    public void TutorialPanelSavesAndRestoresTogglesAndPlaysItsVideo()
    {
        ToSettings();
        // Turning the hand animation off saves 0 under handAnimation, and the panel's video must
        // loop the tutorial clip into the RawImage.
        Run("click Canvas/Menu/SettingButtons/Tutorial", "click Canvas/TutorialPanel/HandAnimation/Off");
        Assert.Equal(0, PlayerPrefs.GetInt("handAnimation"));
        VideoPlayer player = Find<VideoPlayer>("Canvas/TutorialPanel/Video");
        Assert.True(player.isPlaying && player.isLooping && player.clip.name == "tutorial");
        Assert.NotNull(Find<RawImage>("Canvas/TutorialPanel/Video").texture);

        // Prefs written directly while the panel is closed must show in its toggles when it opens
        // again: tutorial 0 turns its toggle off, and handAnimation 1 turns its toggle on.
        PlayerPrefs.SetInt("tutorial", 0);
        PlayerPrefs.SetInt("handAnimation", 1);
        Run("click Canvas/TutorialPanel/Close", "click Canvas/Menu/SettingButtons/Tutorial");
        var toggles = Find<TutorialToggle>("Canvas/TutorialPanel");
        Assert.True(toggles.handAnimation.isOn && !toggles.tutorial.isOn);
    }

    [Fact]
    public void TheSplashGoesToTheMenuWhoseLabelsShowCoinsAndTotalScore()
    {
        // Fresh and Launch start the game at the splash, and the stats are set before the menu
        // loads so its labels can show them. The splash must still be up at 1.9 s and the menu
        // active by 2.1 s.
        Fresh();
        Launch();
        PlayFabManager.Stats.coins = 40;
        PlayFabManager.Stats.score = 120;
        EngineHost.Run(1.9f);
        Assert.Equal("Splash", SceneManager.GetActiveScene().name);
        EngineHost.Run(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Assert.Equal("40", Find<Text>("Canvas/Menu/Coins/Amount").text);
        Assert.Equal("120", Find<Text>("Canvas/Menu/Score").text);

        // The banner download fails here: nothing is cached.
        Assert.Equal("banner", SpriteOf("Canvas/Menu/banner"));
        Assert.Null(LoadCustomBanner.custombanner);
    }

    [Fact]
    public void GameLabelsShowLevelScoreRewardAndCountUpOneAFrame()
    {
        ToLevel(1);
        var gm = GameManagerController.Instance;
        // GameScoring(3) counts the label up one per frame: 1 right away, 2 after one step, and 3
        // within 0.1 s, where it stops.
        gm.GameScoring(3);
        Assert.Equal("1", gm.Score.text);
        EngineHost.Step();
        Assert.Equal("2", gm.Score.text);
        EngineHost.Run(0.1f);
        Assert.Equal("3", gm.Score.text);

        // Clearing the label and toggling its parent shows the label is refilled from the kept
        // score when it is enabled again. The game-over label and the first stage's level number
        // are filled in the same way when they are shown.
        gm.Score.text = "";
        gm.Score.transform.parent.gameObject.SetActive(false);
        gm.Score.transform.parent.gameObject.SetActive(true);
        Assert.Equal("3", gm.Score.text);
        Hidden("UICanvas", "GameOver").SetActive(true);
        Assert.Equal("Score: 3", Find<Text>("UICanvas/GameOver/Score").text);
        gm.Stages_panel.SetActive(true);
        Assert.Equal("1", Find<Text>("UICanvas/Stages/0/LevelNumber").text);
    }

    [Fact]
    public void ScoresCountedAtOnceAddUp()
    {
        ToLevel(1);
        var gm = GameManagerController.Instance;
        // A second GameScoring(25) made while the first is still counting must add to it, so the
        // label settles at 50, not 25.
        gm.GameScoring(25);
        EngineHost.Run(0.1f);
        gm.GameScoring(25);
        EngineHost.Run(1f);
        Assert.Equal("50", gm.Score.text);
    }

    [Fact]
    public void BoardEffectsFollowSpinFlashAndReplay()
    {
        ToLevel(1);
        // The marker sits on the target marble; moving that marble must carry the marker to (2.5,
        // 1, 7.5) and its shadow to the marble's local position.
        Transform marker = Find("TargetMarker").transform;
        Transform target = Object.FindObjectsOfType<EnemyKanchay>().Select(k => k.transform).First(t => t.position == marker.position);
        Run("move " + target.name + " 2.5 1 7.5");
        Assert.Equal(new Vector3(2.5f, 1, 7.5f), marker.position);
        Assert.Equal(target.localPosition, target.parent.Find("shadow").localPosition);

        // The radar turns 30 degrees per second, so 1 s takes it from y to (y + 30) mod 360; 350
        // would wrap to 20.
        Transform radar = Find("Effects/radar_effect").transform;
        float y = radar.localEulerAngles.y;
        EngineHost.Run(1f);
        Assert.Equal((y + 30f) % 360f, radar.localEulerAngles.y, 1);

        // A miss sends the marker back and flashes the miss sprite, which then fades; every miss.
        GameManagerController gm = GameManagerController.Instance;
        var flash = gm.Damage.GetComponent<SpriteRenderer>();
        // The loop runs twice so the second miss is checked too. Each miss must send the marker to
        // the origin, show the flash colour on the next frame and fade it below alpha 0.05 within
        // 1 s.
        for (int miss = 0; miss < 2; miss++)
        {
            EventManager.Instance.OnBallMissed.Invoke();
            Assert.Equal(Vector3.zero, marker.position);
            EngineHost.Step();
            Assert.Equal(gm.Damage.GetComponent<PlayerMissedEffect>().flashColour, flash.color);
            EngineHost.Run(1f);
            Assert.True(flash.color.a < 0.05f);
        }

        // The pot ring keeps replaying.
        gm.holePotEffect(gm.CurrentHole, true);
        // After 6 s the ring is still active, so it has replayed rather than ended.
        EngineHost.Run(6f);
        Assert.True(gm.CurrentHole.transform.Find("CFX4 Magical Ring").gameObject.activeSelf);
    }

    [Fact]
    public void CellsRecordOccupancyAndPropsLeavingTheBoardArePutBack()
    {
        // Level 5 has a grid of cells, a bomb and obstacles. A Stay contact marks the cell
        // occupied and gives the marble the cell's index, parsed from the cell's name; Exit clears
        // both, and -1 means no cell.
        ToLevel(5);
        kanchaySpawner spawner = GameManagerController.Instance.Kanchayspawner;
        Cell cell = spawner._Grid.Select(c => c.GetComponent<Cell>()).First(c => !c.isOccupied);
        var marble = Object.FindObjectOfType<EnemyKanchay>();
        EngineHost.Contact(cell.gameObject, marble.gameObject, "Stay", true);
        Assert.True(cell.isOccupied);
        Assert.Equal(int.Parse(cell.name), marble.cellOccupiedIndex);
        EngineHost.Contact(cell.gameObject, marble.gameObject, "Exit", true);
        Assert.False(cell.isOccupied);
        Assert.Equal(-1, marble.cellOccupiedIndex);

        // The bomb keeps its cell filled even after Exit, which isAlwaysFill records.
        GameObject bomb = Find("bomb");
        EngineHost.Contact(cell.gameObject, bomb, "Stay", true);
        EngineHost.Contact(cell.gameObject, bomb, "Exit", true);
        Assert.True(cell.isOccupied && cell.isAlwaysFill);

        // A bomb leaving the board frees its cell and is placed on a free one; a marble is not.
        Run("move bomb 20 1 20", "trigger OutOfBoard bomb");
        // Moved to (20, 1, 20) and triggered on OutOfBoard, the bomb frees its old cell and is
        // placed at height 1 over the grid cell whose index it now holds in cellIndexcount.
        Assert.False(cell.isAlwaysFill);
        int now = bomb.GetComponent<Bomb>().cellIndexcount;
        Vector3 at = spawner._Grid[now].transform.localPosition;
        Assert.Equal(new Vector3(at.x, 1, at.z), bomb.transform.position);
        // The same move and trigger must leave a marble where it was moved, at x 20.
        Run("move " + marble.name + " 20 1 20", "trigger OutOfBoard " + marble.name);
        Assert.Equal(20f, marble.transform.position.x);
    }

    [Fact]
    public void ObstaclesShakeTheCameraAndGrassSlowsTheStriker()
    {
        ToLevel(5);
        Transform camera = Camera.main.transform;
        Vector3 rest = camera.localPosition;
        GameObject striker = Find("defaultkancha");
        // Hitting an obstacle shakes the camera from the next frame, and the camera returns
        // exactly to rest within 0.4 s.
        EngineHost.Contact(striker, Object.FindObjectOfType<Obstacle>().gameObject);
        EngineHost.Step();
        Assert.NotEqual(rest, camera.localPosition);
        EngineHost.Run(0.4f);
        Assert.Equal(rest, camera.localPosition);

        // On grassy soil the patches trigger halves the striker's velocity, so (4, 0, 2) becomes
        // (2, 0, 1).
        GameManagerController.Instance.changeHoleMaterial("GrassySoil");
        striker.GetComponent<Rigidbody>().velocity = new Vector3(4, 0, 2);
        Run("trigger patches defaultkancha");
        Assert.Equal(new Vector3(2, 0, 1), striker.GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void TutorialSlidesFadeWhileTheHandPingPongs()
    {
        ToMenu();
        // Times count from Play: at 0.5 s the hand is partway up (60 to 90), at 1 s it is near the
        // top (144 to 150), and at 2 s it is back near the bottom (0 to 6).
        Run("click Canvas/Menu/Play", "wait 0.5");
        Transform hand = Find("UICanvas/TutorialSlides/Hand").transform;
        Assert.InRange(hand.position.y, 60f, 90f);
        EngineHost.Run(0.5f);
        Assert.InRange(hand.position.y, 144f, 150f);
        EngineHost.Run(1f);
        Assert.InRange(hand.position.y, 0f, 6f);

        // The slides' group is about half faded at 10 s and destroyed by 20.5 s.
        var fade = Find<CanvasGroup>("UICanvas/TutorialSlides");
        EngineHost.Run(8f);
        Assert.InRange(fade.alpha, 0.4f, 0.6f);
        EngineHost.Run(10.5f);
        Assert.Null(Find("UICanvas/TutorialSlides"));
    }

    [Fact]
    public void LoaderShowsASlideEveryFiveSeconds()
    {
        ToGame();
        // The loader starts inactive. Once enabled, it shows slide0 after one step and slide1
        // after 5 s; disabling it after a further 5 s resets it to slide0.
        GameObject loader = Hidden("UICanvas", "Loader");
        loader.SetActive(true);
        EngineHost.Step();
        Image slide = Find<Image>("UICanvas/Loader/Slide");
        Assert.Equal("slide0", slide.sprite.name);
        EngineHost.Run(5f);
        Assert.Equal("slide1", slide.sprite.name);
        EngineHost.Run(5f);
        loader.SetActive(false);
        Assert.Equal("slide0", slide.sprite.name);
    }

    [Fact]
    public void TheMapKeepsItsScrollPositionAcrossLoads()
    {
        ToMenu();
        PlayFabManager.Stats.firstTimePlay = true;
        Run("click Canvas/Menu/Play", "wait 1");
        // A drag moves the content and the scroll position.
        Find("UICanvas/Stages/Content").transform.localPosition = new Vector3(0, -300, 0);
        Find<ScrollRect>("UICanvas/Stages").normalizedPosition = new Vector2(0, 0.5f);
        // A scroll change saves the content's y, -300, under MapPosy. Going home and back must put
        // the content at that height again.
        Assert.Equal(-300f, PlayerPrefs.GetFloat("MapPosy"));

        Run("click UICanvas/Stages/Home", "wait 0.5", "click Canvas/Menu/Play", "wait 1");
        Assert.Equal(-300f, Find("UICanvas/Stages/Content").transform.localPosition.y);
    }

    [Fact]
    public void DialogRunsOnlyTheChosenActionAndCloses()
    {
        ToMenu();
        // Each OpenWindow takes a yes action and a no action. Only the pressed button's action
        // runs, Cancel runs neither, and the window is then hidden, not destroyed.
        var dialog = Hidden("Canvas", "Dialog").GetComponent<GenericDialog>();
        string said = "";
        dialog.OpenWindow(() => said += "yes", () => said += "no");
        Run("click Canvas/Dialog/Yes");
        Assert.Equal("yes", said);

        dialog.OpenWindow(() => said += "+YES", () => said += "+NO");
        Run("click Canvas/Dialog/No");
        dialog.OpenWindow(() => said += "+YES", () => said += "+NO");
        Run("click Canvas/Dialog/Cancel");
        Assert.Equal("yes+NO", said);
        Assert.False(dialog.gameObject.activeSelf);

        // CloseWindow(true) destroys the dialog, which counts as gone after one step; Assert.False
        // relies on a destroyed object converting to false.
        dialog.CloseWindow(true);
        EngineHost.Step();
        Assert.False(dialog);
    }

    [Fact]
    public void PoolsReuseFreeInstancesAndGrowWhenAllAreBusy()
    {
        ToGame();
        var pools = Find<ObjectPoolsManager>("ObjectPoolsManager");
        // The first pool starts with three inactive instances. NextObject hands out the first free
        // one at the given position; a fourth call while all three are busy grows the pool to
        // four, and an instance sent back with BackToPool is the next one given out.
        PoolContainer pool = pools.PoolConfigs[0];
        GameObject Next() => pools.NextObject(pool.Prefab, new Vector3(1, 0, 2), Quaternion.identity);
        Assert.Equal(3, pool.PoolInstances.Count(o => !o.activeSelf));

        GameObject first = Next();
        Assert.Same(pool.PoolInstances[0], first);
        Assert.Equal(new Vector3(1, 0, 2), first.transform.position);
        Next();
        Next();
        Next();
        Assert.Equal(4, pool.PoolInstances.Count);
        first.BackToPool();
        Assert.Same(first, Next());

        // The power-up pool picks its list by the striker's name.
        var power = Object.FindObjectOfType<PowerUpPool>();
        // A new metal object is named after its prefab and, once inactive, is reused by the next
        // call; a wood prefab, which has no list of its own, gives null.
        GameObject metal = EngineHost.MakePrefab("metal");
        GameObject made = power.ObjectInstantiate(metal, new Vector3(2, 0, 3));
        Assert.Equal("metal", made.name);
        made.SetActive(false);
        Assert.Same(made, power.ObjectInstantiate(metal, Vector3.zero));
        Assert.Null(power.ObjectInstantiate(EngineHost.MakePrefab("wood"), Vector3.zero));
    }
}
