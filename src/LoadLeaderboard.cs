using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fills the leaderboard's scroll content with one row per player (position, name, score) each
/// time a board arrives, then lets the menu show it.
/// </summary>
public class LoadLeaderboard : BroadcasterAndReciever
{
    public RectTransform Parent;
    public GameObject row;

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        EventSys.OnLeaderboardReadyEvent.AddListener((stat, players) => ShowRows(players));
        // An empty board shows no rows, and the leaderboard button is enabled again all the same.
        EventSys.OnLeaderboardEmptyEvent.AddListener(() => ShowRows(new List<PlayerData>()));
    }

    /// <summary>
    /// The rows of the previous board are destroyed first, so a board fetched again is not listed twice.
    /// </summary>
    void ShowRows(List<PlayerData> players)
    {
        foreach (Transform old in Parent)
        {
            Destroy(old.gameObject);
        }
        foreach (PlayerData player in players)
        {
            GameObject r = Instantiate(row, Parent);
            // PlayFab counts positions from 0.
            r.transform.Find("Position").GetComponent<Text>().text = (player.Position + 1).ToString();
            r.transform.Find("Name").GetComponent<Text>().text = player.DisplayName;
            r.transform.Find("Score").GetComponent<Text>().text = player.Score.ToString();
        }
        EventSys.OnLeaderboardReadyToShow.Invoke();
    }
}
