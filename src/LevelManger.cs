using UnityEngine;

/// <summary>
/// Builds the level of levelcount: the hole with the selected ground, the striker, the enemy
/// marbles, props, bombs and the golden marble, each on its own free cell, then starts it.
/// </summary>
public class LevelManger : BroadcasterAndReciever
{
    public static LevelManger instance;
    public int levelcount = 1;
    public kanchaySpawner kanchaySpawner;
    public HoleSpawner holeSpawner;
    public PropSpawner propSpawner;

    private void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// What a level holds grows with its number: two marbles at level 1 and one more every third
    /// level up to eight; a prop every second level up to four; bombs from level 5, one more every
    /// fifth level up to three; the golden marble on every third level.
    /// </summary>
    public static int MarblesFor(int level) { return Mathf.Min(2 + (level - 1) / 3, 8); }
    public static int PropsFor(int level) { return Mathf.Min(level / 2, 4); }
    public static int BombsFor(int level) { return level < 5 ? 0 : Mathf.Min(1 + (level - 5) / 5, 3); }
    public static bool HasGoldenMarble(int level) { return level % 3 == 0; }

    public void CheckGameLevel()
    {
        hideAllObjects();
        kanchaySpawner.ClearGrid();
        UnitySingleton<GameManagerController>.Instance.resetGameScore();

        holeSpawner.spawnHole();
        kanchaySpawner.SpawnKancha(kanchaySpawner.playerKancha, false);
        int marbles = MarblesFor(levelcount);
        for (int i = 0; i < marbles; i++)
        {
            kanchaySpawner.SpawnKancha(kanchaySpawner.kanchay[i % kanchaySpawner.kanchay.Length], true);
        }
        propSpawner.spawnProps(PropsFor(levelcount));
        for (int i = 0; i < BombsFor(levelcount); i++)
        {
            kanchaySpawner.SpawnKancha(kanchaySpawner.bomb, false);
        }
        if (HasGoldenMarble(levelcount))
        {
            kanchaySpawner.SpawnKancha(kanchaySpawner.goldenKancha, true);
        }
        EventSys.OnLevelStart.Invoke();
    }

    /// <summary>
    /// Puts every pooled marble, bomb, prop and hole of the last level back in its pool.
    /// </summary>
    public void hideAllObjects()
    {
        foreach (var list in kanchaySpawner.kanchaypool.listOfGameObjects.Values)
            foreach (GameObject obj in list) obj.SetActive(false);
        foreach (var list in propSpawner.proppool.listOfGameObjects.Values)
            foreach (GameObject obj in list) obj.SetActive(false);
        foreach (var list in holeSpawner.hole_pool.listOfGameObjects.Values)
            foreach (GameObject obj in list) obj.SetActive(false);
    }
}
