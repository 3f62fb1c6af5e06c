using UnityEngine.SceneManagement;

/// <summary>
/// Session state shared by every scene: the kind of game being played, the multiplayer mode, the
/// sound flags and the coin rules.
/// </summary>
public class Singleton
{
    public enum GameType { SinglePlayer, Multiplayer }

    public enum GameMode { Random, FacebookInvite }

    /// <summary>
    /// Coins needed to play on: the price of GetTries and the entry of a multiplayer match.
    /// </summary>
    public const int PlayCost = 10;

    public static readonly Singleton Instance = new Singleton();

    public static GameMode Gamemode = GameMode.Random;

    public static bool isMusicOn = true;

    public static bool isSoundOn = true;

    public GameType Type = GameType.SinglePlayer;

    /// <summary>
    /// Adds coins to the player's stats; callers save.
    /// </summary>
    public void UpdateCoins(int coins)
    {
        PlayFabManager.Stats.coins += coins;
    }

    /// <summary>
    /// Takes a match's entry; callers save.
    /// </summary>
    public void DeductCoins()
    {
        PlayFabManager.Stats.coins -= PlayCost;
    }

    public bool checkCoinAvailability()
    {
        return PlayFabManager.Stats.coins >= PlayCost;
    }

    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
