/*
 * Checks how PlayFabManager loads progress when a manager object is created and how it stores that
 * progress as JSON under the "gdp" PlayerPrefs key. It also covers moving an older "jsonString"
 * save over to "gdp", and how Singleton judges and spends the coins held in the static
 * PlayFabManager.Stats. Creating a manager through NewManager is what triggers the load, so Stats
 * must be set or saved before that call for the manager to see it.
 */
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>Progress saved and loaded by PlayFabManager, and Singleton's coin rules.</summary>
public class ProgressTests
{
    public ProgressTests()
    {
        // xUnit builds a new instance for every test, so this reset runs before each one and keeps
        // saved keys and static stats from leaking between tests.
        TestHost.Fresh();
    }

    static PlayFabManager NewManager()
    {
        // Adding the component is what runs the manager's load; the returned object is only needed
        // where a test later destroys it.
        return new GameObject("PlayFabManager").AddComponent<PlayFabManager>();
    }

    [Fact]
    public void NothingSavedStartsWithOneLevelAndNoCoins()
    {
        // The 55 coins are a marker: with nothing saved, the manager is expected to replace Stats
        // entirely, leaving 0 coins and a single level-1 stage, and to write "gdp" at once.
        PlayFabManager.Stats = new GameDataParameters { coins = 55 };
        NewManager();

        Assert.Equal(0, PlayFabManager.Stats.coins);
        Assert.Single(PlayFabManager.Stats.level.Stages);
        Assert.Equal(1, PlayFabManager.Stats.level.Stages[0].level);
        Assert.True(PlayerPrefs.HasKey("gdp"));
    }

    [Fact]
    public void ProgressIsKeptAsJsonAndReadBackByAFreshManager()
    {
        PlayFabManager first = NewManager();
        PlayFabManager.Stats.coins = 120;
        PlayFabManager.Stats.level.Stages.Add(new StageLevel { level = 2, stars = 3, score = 40 });
        PlayFabManager.SaveToPlayerPref(false);
        Assert.Equal(120, JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("gdp")).coins);

        Object.Destroy(first.gameObject);
        // Stats is emptied before the second manager so the asserted 120 coins and second stage
        // with score 40 can only come from the saved JSON.
        PlayFabManager.Stats = new GameDataParameters();
        NewManager();

        Assert.Equal(120, PlayFabManager.Stats.coins);
        Assert.Equal(2, PlayFabManager.Stats.level.Stages.Count);
        Assert.Equal(40, PlayFabManager.Stats.level.Stages[1].score);
    }

    [Fact]
    public void AnOldJsonStringSaveMovesToGdpAndIsDeleted()
    {
        var old = new GameDataParameters { coins = 77 };
        old.level.Stages.Add(new StageLevel { level = 1 });
        // Only the legacy key is written and "gdp" stays absent, so loading must take the
        // migration path: copy to "gdp", delete "jsonString".
        PlayerPrefs.SetString("jsonString", JsonConvert.SerializeObject(old));

        NewManager();

        Assert.False(PlayerPrefs.HasKey("jsonString"));
        Assert.Equal(77, JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("gdp")).coins);
        Assert.Equal(77, PlayFabManager.Stats.coins);
    }

    [Fact]
    public void CoinsAreEnoughToPlayOnFromTenAndAMatchTakesTen()
    {
        // Ten coins is the threshold: 9 fails, 9 + 1 = 10 passes, and DeductCoins takes ten, so 10
        // - 10 = 0 fails again.
        PlayFabManager.Stats = new GameDataParameters { coins = 9 };
        Assert.False(Singleton.Instance.checkCoinAvailability());

        Singleton.Instance.UpdateCoins(1);
        Assert.Equal(10, PlayFabManager.Stats.coins);
        Assert.True(Singleton.Instance.checkCoinAvailability());

        Singleton.Instance.DeductCoins();
        Assert.Equal(0, PlayFabManager.Stats.coins);
        Assert.False(Singleton.Instance.checkCoinAvailability());
    }
}
