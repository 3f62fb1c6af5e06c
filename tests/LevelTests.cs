/*
 * Plays single-player levels end to end through TestHost scripts. OpenMap seeds the stored stats
 * and opens the stage map, and PlayLevel starts a level and waits for Auto targeting. Shot swipes,
 * then feeds fake physics reports: "contact a b" for a collision, "trigger _hole x" for something
 * falling in the hole, and "rest x" for a body coming to a stop. Miss is a shot where the striker
 * stops without hitting anything. Assertions then read GameManagerController's score, tries and
 * pieces, plus PlayFabManager's stored stats. There is no constructor, so each test starts its own
 * setup from TestHost.ToMenu.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Single-player levels through the start: the map, building, targeting, shots, the end.</summary>
public class LevelTests
{
    /// <summary>
    /// Expression-bodied, so every use reads Instance again and follows the controller across
    /// restarts and scene loads.
    /// </summary>
    static GameManagerController Gm => GameManagerController.Instance;

    /// <summary>
    /// Dereferences Find's result directly, so a missing object fails the test with an exception
    /// instead of returning a value.
    /// </summary>
    static string Text(string path) => TestHost.Find<Text>(path).text;

    static bool Shown(string path) => TestHost.Find(path) != null;

    /// <summary>A player past the tutorial with the given levels stored opens the map in the game scene.</summary>
    static void OpenMap(int storedLevels, int coins = 0)
    {
        TestHost.ToMenu();
        // firstTimePlay true marks the tutorial as done, as ANewPlayersFirstLevelEndsTheTutorial
        // shows. Without it, Play opens the tutorial instead of the map.
        PlayFabManager.Stats.firstTimePlay = true;
        PlayFabManager.Stats.coins = coins;
        // The loop adds stages from level 2 on top of the stage already stored. For example,
        // OpenMap(3) adds levels 2 and 3 for three stages in all, while storedLevels of 1 or less
        // adds none.
        for (int level = 2; level <= storedLevels; level++) PlayFabManager.Stats.level.Stages.Add(new StageLevel { level = level });
        TestHost.Run("click Canvas/Menu/Play", "wait 1");
    }

    /// <summary>Plays a level from the map and waits until Auto has chosen and flagged the target.</summary>
    static void PlayLevel(int level, int storedLevels = 0)
    {
        // Takes the maximum so the played level is always stored and its tab exists. The
        // 2.5-second wait outlasts Auto's pick, which comes between 1.4 and 2.1 seconds after the
        // tab click.
        OpenMap(System.Math.Max(level, storedLevels));
        TestHost.Run("click UICanvas/Stages/Content/" + level, "wait 2.5");
    }

    /// <summary>
    /// Child 1 of the selected piece is the marble itself, which carries EnemyKanchay. Its name is
    /// what the contact and trigger reports refer to.
    /// </summary>
    static string Target => Gm.InputController.SelectedKancha.transform.GetChild(1).name;

    /// <summary>A swipe, then what the physics reports during the shot.</summary>
    static void Shot(params string[] reports)
    {
        // The swipe moves 200 by 100 pixels. The 0.1-second wait lets the striker launch before
        // any physics report is fed in.
        TestHost.Run("swipe 300 300 500 400", "wait 0.1");
        TestHost.Run(reports);
    }

    /// <summary>
    /// The 5-second wait lets the turn resolve, which costs one of the three tries.
    /// </summary>
    static void Miss() { Shot("rest defaultkancha"); TestHost.Run("wait 5"); }

    [Fact]
    public void ATabOnTheMapPlaysItsLevel()
    {
        OpenMap(2, coins: 40);
        TestHost.Run("click UICanvas/Stages/Content/2", "wait 2.5");

        Assert.Equal(2, LevelManger.instance.levelcount);
        Assert.False(Shown("UICanvas/Stages"));
        // Only active marbles are counted, since the pool may hold inactive ones.
        Assert.Equal(LevelManger.MarblesFor(2), Gm.Kanchayspawner.kanchayList.Count(k => k.activeSelf));
        Assert.Equal("40", Text("UICanvas/Hud/Coins"));
        TestHost.Run("click UICanvas/Hud/Pause");
        Assert.Equal("Level 2", Text("UICanvas/Pause/Level"));
    }

    [Fact]
    public void TheNextLevelIsBoughtWithCoinsUpTo200Levels()
    {
        OpenMap(3, coins: 30);
        // Unlocking costs 25 coins, so 30 drops to 5 and a fourth stage is added on top of the
        // three OpenMap(3) stored.
        TestHost.Run("click UICanvas/Stages/Content/NextLevel(Clone)", "click UICanvas/Alert/yes");
        Assert.Equal("Level Unlocked Successfully!", Text("UICanvas/Alert/info"));
        Assert.Equal(4, PlayFabManager.Stats.level.Stages.Count);
        Assert.Equal(5, PlayFabManager.Stats.coins);
        Assert.Equal("5", Text("UICanvas/Stages/Coins"));

        // With 5 coins the purchase is refused and no stage is added.
        TestHost.Run("click UICanvas/Alert/ok", "click UICanvas/Stages/Content/NextLevel(Clone)", "click UICanvas/Alert/yes");
        Assert.Equal("You do not have enough coins to unlock next level", Text("UICanvas/CoinsAlert/info"));
        Assert.Equal(4, PlayFabManager.Stats.level.Stages.Count);

        PlayFabManager.Stats.coins = 100;
        while (PlayFabManager.Stats.level.Stages.Count < 200) PlayFabManager.Stats.level.Stages.Add(new StageLevel());
        TestHost.Run("click UICanvas/CoinsAlert/ok");
        Gm.Uievent.buyNextLevel();
        Assert.Equal("Congratulation! All Levels Are Unlocked", Text("UICanvas/CoinsAlert/info"));
        Assert.Equal(100, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void ALevelPutsEachPieceOnItsOwnCellAndGrowsWithItsNumber()
    {
        int started = 0;
        OpenMap(6);
        // The listener is added after OpenMap, so only the level started from the tab is counted.
        EventManager.Instance.OnLevelStart.AddListener(() => started++);
        TestHost.Run("click UICanvas/Stages/Content/6", "wait 0.1");

        Assert.Equal(1, started);
        var pieces = new List<GameObject> { Gm.CurrentHole, Gm.Kanchayspawner.kanchaypool.playerKanchay[0] };
        pieces.AddRange(Gm.Kanchayspawner.kanchayList);
        pieces.AddRange(Gm.Kanchayspawner.kanchaypool.bombkanchay);
        pieces.AddRange(Gm.PropSpawner.proppool.listOfGameObjects.Values.SelectMany(l => l).Where(p => p.activeSelf));
        // Counts the hole and the striker (2), the marbles, one golden marble, the bombs and the
        // active props. Distinct x/z positions equal to that count mean no two pieces share a
        // cell.
        Assert.Equal(2 + LevelManger.MarblesFor(6) + 1 + LevelManger.BombsFor(6) + LevelManger.PropsFor(6), pieces.Count);
        Assert.Equal(pieces.Count, pieces.Select(p => (p.transform.position.x, p.transform.position.z)).Distinct().Count());
        Assert.Single(Gm.Kanchayspawner.kanchaypool.Goldenkanchay);
        // Bombs first appear at level 5, which is why the bomb test plays level 5.
        Assert.True(LevelManger.MarblesFor(1) < LevelManger.MarblesFor(20) && LevelManger.BombsFor(4) == 0 && LevelManger.BombsFor(5) == 1);
    }

    [Fact]
    public void AutoPicksATargetAfterASecondAndAHalfAndManualTakesTheTappedMarble()
    {
        OpenMap(2);
        TestHost.Run("click UICanvas/Stages/Content/2", "wait 1.4");
        // At 1.4 seconds Auto has not picked yet. At 2.1 seconds the picked marble is flagged as
        // target and the marker sits on it.
        Assert.Null(Gm.InputController.SelectedKancha);
        TestHost.Run("wait 0.7");
        GameObject target = Gm.InputController.SelectedKancha.transform.GetChild(1).gameObject;
        Assert.True(target.GetComponent<EnemyKanchay>().isTargetBall);
        Assert.Equal(target.transform.position, TestHost.Find("TargetMarker").transform.position);

        OpenMap(2);
        // The setting is made before the tab click, so this level starts in Manual mode and
        // nothing is picked on its own.
        PlayerPrefs.SetString("KanchaSelection", "Manual");
        TestHost.Run("click UICanvas/Stages/Content/2", "wait 2");
        Assert.Null(Gm.InputController.SelectedKancha);
        Transform tapped = Gm.Kanchayspawner.kanchayList[1].transform.GetChild(1);
        // The touch uses the marble's world x and z multiplied by 100 as screen coordinates.
        TestHost.Run($"touch {tapped.position.x * 100} {tapped.position.z * 100}", "wait 0.6");
        Assert.True(tapped.GetComponent<EnemyKanchay>().isTargetBall);
        Assert.Equal(tapped.position, TestHost.Find("TargetMarker").transform.position);
    }

    [Fact]
    public void ASwipeMovesTheStrikerAndAHitPottedInTheSameShotScores25()
    {
        PlayLevel(2);
        Shot();
        // The expected speed is the swipe vector scaled to (2, 1), magnitude √5 ≈ 2.236, times
        // ConstForce / 2. It is compared to three decimal places.
        Assert.Equal(new Vector2(2, 1).magnitude * Gm.InputController.ConstForce / 2, TestHost.Find<Rigidbody>("defaultkancha").velocity.magnitude, 3);
        Assert.True(Shown("SwipeTrail"));

        string target = Target;
        // Hitting the target and then potting the striker in the same shot scores 25, and the hit
        // target is removed.
        TestHost.Run($"contact defaultkancha {target}", "trigger _hole defaultkancha", "wait 3");
        Assert.Equal(25, Gm.ScoreCount);
        Assert.False(Shown(target));
        Assert.True(Shown("Effects/pow_effect"));
    }

    [Fact]
    public void APotOnTheTurnAfterAHitScores5And10AWallAndAGoldenHit5And45()
    {
        OpenMap(3);
        PlayerPrefs.SetString("KanchaSelection", "Manual");
        TestHost.Run("click UICanvas/Stages/Content/3", "wait 0.5");
        Transform marble = Gm.Kanchayspawner.kanchaypool.enemyKanchay[0].transform.GetChild(1);
        Transform golden = Gm.Kanchayspawner.kanchaypool.Goldenkanchay[0].transform.GetChild(1);

        TestHost.Run($"touch {marble.position.x * 100} {marble.position.z * 100}", "wait 0.6");
        // The first shot only hits the marble and comes to rest, so nothing is scored yet.
        Shot($"contact defaultkancha {marble.name}", "rest defaultkancha", "wait 2");
        // Potting on the next turn after bouncing off the walls brings the total to 25 and shows
        // the 25 bonus. By the test's name that is 5 for the pot and 10 per wall, which reaches 25
        // only if the two LeftWall contacts count as one wall.
        Shot("contact defaultkancha LeftWall", "contact defaultkancha LeftWall", "contact defaultkancha TopWall", "trigger _hole defaultkancha", "wait 3");
        Assert.Equal(25, Gm.ScoreCount);
        Assert.Contains(Gm.spawnbonus.bonusPool.Bonuses25, b => b.activeSelf);

        TestHost.Run($"touch {golden.position.x * 100} {golden.position.z * 100}", "wait 0.6");
        Shot($"contact defaultkancha {golden.name}", "trigger _hole defaultkancha", "wait 3");
        // A golden hit followed by a pot in the same shot adds 5 and 45, giving 75.
        Assert.Equal(25 + 5 + 45, Gm.ScoreCount);
        Assert.Contains(Gm.spawnbonus.bonusPool.bonuses45, b => b.activeSelf);
    }

    [Fact]
    public void MissesPotsWithoutAHitAndFoulsEachCostATryAndTheLastBringsTheGetTriesPanel()
    {
        PlayLevel(2);
        // Potting the striker without any hit scores nothing and costs a try, 3 to 2.
        Shot("trigger _hole defaultkancha", "wait 5");
        Assert.Equal(2, Gm.playertries);
        Assert.Equal(0, Gm.ScoreCount);

        string other = Gm.Kanchayspawner.kanchayList.Select(k => k.transform.GetChild(1).name).First(n => n != Target);
        // Potting a marble other than the target is a foul. It shows the foul effect, costs a try
        // and plays the danger sound.
        Shot($"trigger _hole {other}", "rest defaultkancha", "wait 5");
        Assert.True(Shown("Effects/foul"));
        Assert.Equal(1, Gm.playertries);
        Assert.Equal("DangerSound", AudioManager.Instance.soundSource.clip.name);

        // The miss uses the last try, which opens the GetTries panel.
        Miss();
        Assert.True(Shown("UICanvas/GetTries"));
    }

    [Fact]
    public void AMarbleFallingInAfterTheStrikerStoppedCostsOneTry()
    {
        PlayLevel(2);
        string target = Target;
        string other = Gm.Kanchayspawner.kanchayList.Select(k => k.transform.GetChild(1).name).First(n => n != target);
        // The target was hit, but another marble falling in after the striker stopped still costs
        // exactly one try.
        Shot($"contact defaultkancha {target}", "rest defaultkancha", "wait 2", $"trigger _hole {other}", "wait 3");
        Assert.Equal(2, Gm.playertries);
    }

    [Fact]
    public void AStrikerAtRestRightAfterTheSwipeStillHasEachShotResolved()
    {
        PlayLevel(2);
        // The striker stops before any wait. The shot is still resolved as a miss, so the Miss
        // after it brings the tries to 1.
        TestHost.Run("swipe 300 300 500 400", "rest defaultkancha", "wait 5");
        Miss();
        Assert.Equal(1, Gm.playertries);
    }

    [Fact]
    public void AMarbleHitTwiceHoldsOneMovingCountAndARestartMidRollLeavesTheNextShotResolved()
    {
        PlayLevel(2);
        string target = Target;
        Shot();
        // Giving the target a velocity makes it count as moving. The two contacts then add it
        // once, so the moving count is 2 with the striker.
        TestHost.Find<Rigidbody>(target).velocity = Vector3.right;
        TestHost.Run($"contact defaultkancha {target}", $"contact defaultkancha {target}");
        Assert.Equal(2, Gm.MovingKanchaCount);

        // A restart while pieces are still rolling must reset the moving count to 0. Otherwise the
        // next Miss would never resolve, and the tries would not be reset to 3 and then drop to 2.
        Gm.Uievent.restart_btn();
        TestHost.Run("wait 2.5");
        Assert.Equal(0, Gm.MovingKanchaCount);
        Miss();
        Assert.Equal(2, Gm.playertries);
    }

    [Fact]
    public void GetTriesTakesTenCoinsForThreeTriesOrShowsTheAlert()
    {
        PlayLevel(2);
        Miss(); Miss(); Miss();
        // Three misses use all the tries. With 0 coins, buying more shows the coins alert.
        TestHost.Run("click UICanvas/GetTries/GetTries");
        Assert.Equal("You do not have enough coins to continue", Text("UICanvas/CoinsAlert/info"));

        PlayFabManager.Stats.coins = 12;
        // Three more tries cost 10 coins, so 12 drops to 2 and the panel closes.
        TestHost.Run("click UICanvas/CoinsAlert/ok", "click UICanvas/GetTries/GetTries");
        Assert.Equal(2, PlayFabManager.Stats.coins);
        Assert.Equal(3, Gm.playertries);
        Assert.False(Shown("UICanvas/GetTries"));
    }

    [Fact]
    public void GameOverOffersRetryAndTheNextLevelForCoins()
    {
        PlayLevel(2);
        Miss(); Miss(); Miss();
        // Closing GetTries leads to GameOver. Retry restores 3 tries, and after the wait Auto has
        // picked a target again.
        TestHost.Run("click UICanvas/GetTries/Close", "click UICanvas/GameOver/Retry", "wait 2.5");
        Assert.Equal(3, Gm.playertries);
        Assert.NotNull(Gm.InputController.SelectedKancha);

        Miss(); Miss(); Miss();
        PlayFabManager.Stats.coins = 30;
        // Unlocking the next level from GameOver costs 25 coins (30 to 5), adds stage 3 on top of
        // the two PlayLevel(2) stored, and returns to the map.
        TestHost.Run("click UICanvas/GetTries/Close", "click UICanvas/GameOver/UnlockNext", "click UICanvas/Alert/yes", "click UICanvas/Alert/ok");
        Assert.Equal(5, PlayFabManager.Stats.coins);
        Assert.Equal(3, PlayFabManager.Stats.level.Stages.Count);
        Assert.False(Shown("UICanvas/GameOver"));
        Assert.True(Shown("UICanvas/Stages"));
    }

    [Fact]
    public void ABombEndsTheGameAfterTheFlashAndTheShake()
    {
        PlayLevel(5);
        GameObject bomb = Gm.Kanchayspawner.kanchaypool.bombkanchay[0];
        int left = bomb.GetComponent<Bomb>().cellIndexcount;
        // The contact moves the bomb to another grid cell, and the occupied flags follow it.
        Shot($"contact defaultkancha {bomb.name}");
        int now = bomb.GetComponent<Bomb>().cellIndexcount;
        Assert.NotEqual(left, now);
        Assert.True(Gm.Kanchayspawner._Grid[now].GetComponent<Cell>().isOccupied);
        Assert.False(Gm.Kanchayspawner._Grid[left].GetComponent<Cell>().isOccupied);
        Assert.True(Shown("Effects/bombFlash"));
        Assert.True(Gm.CameraShake.IsShaking);
        Assert.False(Shown("UICanvas/GetTries"));
        // The GetTries panel only appears once the flash and shake have played, a little over 2
        // seconds after the hit.
        TestHost.Run("wait 2.1");
        Assert.True(Shown("UICanvas/GetTries"));
    }

    [Fact]
    public void PottingEveryMarbleCompletesTheLevelWithAStarAndACoinPerTryLeft()
    {
        PlayLevel(2);
        // The miss leaves 2 tries. The two hit-and-pot shots that follow clear level 2's marbles.
        Miss();
        foreach (int i in Enumerable.Range(0, 2)) { Shot($"contact defaultkancha {Target}", "trigger _hole defaultkancha"); TestHost.Run("wait 4"); }

        Assert.True(Shown("UICanvas/LevelCompleted"));
        // Two tries left gives 2 coins and 2 stars. The score of 50 is two shots at 25 each. Level
        // 3 is unlocked and saved in the "gdp" preference, and the first two of the three star
        // images are lit.
        Assert.Equal(2, PlayFabManager.Stats.coins);
        Assert.Equal("2", Text("UICanvas/LevelCompleted/Coins"));
        Assert.Equal(2, PlayFabManager.Stats.level.Stages.Single(s => s.level == 2).stars);
        Assert.Equal(50, PlayFabManager.Stats.level.Stages.Single(s => s.level == 2).score);
        Assert.Equal(3, PlayFabManager.Stats.level.Stages.Count);
        Assert.Contains("\"level\":3", PlayerPrefs.GetString("gdp"));
        Assert.Equal(new[] { true, true, false }, Gm.stars.Select(s => s.activeSelf));
    }

    [Fact]
    public void AllThreeTriesLeftPlaysTheCelebrationThenCompletesWithThreeStars()
    {
        PlayLevel(2);
        foreach (int i in Enumerable.Range(0, 2)) { Shot($"contact defaultkancha {Target}", "trigger _hole defaultkancha"); TestHost.Run("wait 4"); }
        // Finishing with all three tries plays the celebration first. The completed panel shows
        // about 2 seconds later, with 3 coins and 3 stars.
        Assert.True(Shown("Effects/dholEffect"));
        TestHost.Run("wait 2");
        Assert.True(Shown("UICanvas/LevelCompleted"));
        Assert.Equal(3, PlayFabManager.Stats.coins);
        Assert.Equal(3, PlayFabManager.Stats.level.Stages.Single(s => s.level == 2).stars);
    }

    [Fact]
    public void ANewPlayersFirstLevelEndsTheTutorial()
    {
        TestHost.ToMenu();
        // With the stats ToMenu leaves, Play opens the tutorial info panel instead of the map, and
        // the hand hint shows during the first level.
        TestHost.Run("click Canvas/Menu/Play", "wait 1", "click UICanvas/KanchaInfo/Play", "wait 2.5");
        Assert.True(Shown("hand"));
        foreach (int i in Enumerable.Range(0, 2)) { Shot($"contact defaultkancha {Target}", "trigger _hole defaultkancha"); TestHost.Run("wait 4"); }

        Assert.True(Shown("UICanvas/TutorialCompleted"));
        // Clearing the first level marks the tutorial done and stores level 2 as a second stage.
        // Next then starts level 2.
        Assert.True(PlayFabManager.Stats.firstTimePlay);
        Assert.Equal(2, PlayFabManager.Stats.level.Stages.Count);
        TestHost.Run("click UICanvas/TutorialCompleted/Next", "wait 0.1");
        Assert.Equal(2, LevelManger.instance.levelcount);
    }

    [Fact]
    public void PauseContinueRestartAndQuitToHome()
    {
        PlayLevel(2);
        // Ads are turned off before pausing.
        PlayFabManager.Stats.removeAds = 1;
        TestHost.Run("click UICanvas/Hud/Pause");
        Assert.True(Shown("UICanvas/Pause"));
        // The pause panel disables input, and Continue enables it again.
        Assert.True(Gm.InputController.InputDisbaled);
        TestHost.Run("click UICanvas/Pause/Continue");
        Assert.False(Gm.InputController.InputDisbaled);

        Miss();
        // A restart from pause restores the full 3 tries after a miss has used one.
        TestHost.Run("click UICanvas/Hud/Pause", "click UICanvas/Pause/Restart", "wait 0.1");
        Assert.Equal(3, Gm.playertries);

        // Going Home asks for confirmation, then loads MainMenu.
        TestHost.Run("click UICanvas/Hud/Pause", "click UICanvas/Pause/Home", "click UICanvas/QuitConfirmation/Yes", "wait 0.1");
        Assert.Equal("MainMenu", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
    }
}
