/*
 * Runs Program.Main as the example host with scripted stdin commands and captures stdout, checking
 * the first-run tutorial and that progress written to a temporary prefs file carries over to a
 * second run. It also checks how the level map lists stored levels. Each test gets its own prefs
 * path, and Dispose restores the console streams and deletes that file and its server file.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>The start: a run of the example host as a user makes it, and its saved progress.</summary>
public class StartTests : IDisposable
{
    /// <summary>
    /// A GUID in the file name keeps tests from sharing saved progress.
    /// </summary>
    readonly string prefs = Path.Combine(Path.GetTempPath(), "marbles-start-" + Guid.NewGuid() + ".json");
    readonly TextReader stdin = Console.In;
    readonly TextWriter stdout = Console.Out;

    public void Dispose()
    {
        Console.SetIn(stdin);
        Console.SetOut(stdout);
        File.Delete(prefs);
        File.Delete(Program.ServerFile(prefs));
    }

    string RunStart(string input)
    {
        // Each run resets the host, so only the prefs file links the first and second runs.
        TestHost.Fresh();
        Debug.Enabled = true;
        var output = new StringWriter();
        Console.SetIn(new StringReader(input));
        Console.SetOut(output);
        Program.Main(new[] { "--prefs", prefs });
        // stdout is put back before returning; Dispose restores it again if Main throws.
        Console.SetOut(stdout);
        return output.ToString();
    }

    [Fact]
    public void ANewPlayerIsShownTheTutorialAndTheNextRunKeepsTheProgress()
    {
        // The first run shows 0 coins, takes the free coins, and opens the tutorial panels instead
        // of the stages; the second run reads 10 coins back from the prefs file.
        string first = RunStart("wait 3\nshow Canvas/Menu/Coins\nclick Canvas/Menu/FreeCoins\nwait 0.5\n"
            + "click Canvas/Menu/Play\nwait 1\nshow UICanvas/KanchaInfo\nshow UICanvas/Stages\nshow UICanvas/Hud\nshow UICanvas/Tutorial\n");

        Assert.Contains("Canvas/Menu/Coins: active text=\"0\"", first);
        Assert.Contains("Scene loaded: GameScene", first);
        Assert.Contains("UICanvas/KanchaInfo: active", first);
        Assert.Contains("UICanvas/Stages: inactive", first);
        Assert.Contains("UICanvas/Hud: inactive", first);
        Assert.Contains("UICanvas/Tutorial: active", first);

        string second = RunStart("wait 3\nshow Canvas/Menu/Coins\n");
        Assert.Contains("Canvas/Menu/Coins: active text=\"10\"", second);
    }

    [Fact]
    public void PastTheTutorialTheLevelMapShowsATabPerStoredLevelAndTheNextLevelTab()
    {
        TestHost.ToMenu();
        PlayFabManager.Stats.firstTimePlay = true;
        // A stored level 2 with 2 stars and score 30 should get its own tab, a NextLevel tab is
        // added, and the next level to buy is 3.
        PlayFabManager.Stats.level.Stages.Add(new StageLevel { level = 2, stars = 2, score = 30 });
        TestHost.Run("click Canvas/Menu/Play", "wait 1");

        Assert.False(TestHost.Find("UICanvas/KanchaInfo") != null);
        Assert.Equal("Level 2", TestHost.Find<UnityEngine.UI.Text>("UICanvas/Stages/Content/2/LevelCount").text);
        Assert.Equal("30", TestHost.Find<UnityEngine.UI.Text>("UICanvas/Stages/Content/2/_socrecounter").text);
        Assert.Equal("unlockedstar", TestHost.Find<UnityEngine.UI.Image>("UICanvas/Stages/Content/2/star2").sprite.name);
        Assert.NotNull(TestHost.Find("UICanvas/Stages/Content/NextLevel(Clone)"));
        Assert.Equal(3, BuyNextLevel.level);
    }
}
