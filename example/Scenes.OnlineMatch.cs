/*
 * Builds the online-match part of the game scene on top of the existing UICanvas: a
 * MultiplayerManager that owns the hud labels, timer pictures and the loader, info, timeout and
 * finish windows, and a PhotonNetworkManager that reuses several of those same objects. The canvas
 * and its Hud and CoinsAlert children are found by name, so they must already exist when this
 * runs. Each button is given a target, either gm.Uievent or the match itself, and the name of the
 * method to call.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene's online match: MultiplayerManager with its hud, windows and turn timers, and
/// PhotonNetworkManager with the marbles it spawns for both players (the striker first).
/// </summary>
public static partial class Scenes
{
    static void BuildOnlineMatch(GameManagerController gm, kanchaySpawner spawner)
    {
        // GameObject.Find sees only active objects and returns null when there is none, which
        // would make .transform throw here.
        Transform canvas = GameObject.Find("UICanvas").transform;
        GameObject managerObject = Obj("MultiplayerManager");
        managerObject.AddComponent<AudioSource>();
        var match = managerObject.AddComponent<MultiplayerManager>();
        match.Hud = canvas.Find("Hud").gameObject;
        match.alert_coins_panel = canvas.Find("CoinsAlert").gameObject;
        match.MaxTime = 20f;
        match.DhoolSound = Clip("DhoolSound");

        GameObject hud = Ui("MultiplayerHud", canvas, false);
        match.MultiplayerHud = hud;
        match.P1Name = Label("P1Name", hud.transform);
        match.P2Name = Label("P2Name", hud.transform);
        match.ShowPointsP1 = Label("P1Points", hud.transform, "0");
        match.ShowPointsP2 = Label("P2Points", hud.transform, "0");
        match.P1Slider = Picture("P1Timer", hud.transform);
        match.P2Slider = Picture("P2Timer", hud.transform);
        match.Betcoins = Label("BetCoins", hud.transform);

        match.Loader = Ui("Loader", canvas, false);
        var loader = match.Loader.AddComponent<Loader>();
        loader.Slide = Picture("Slide", match.Loader.transform);
        loader.Images = Many(3, i => Sprite("slide" + i));
        loader.Status = Label("Status", match.Loader.transform);
        Button("Cancel", match.Loader.transform, gm.Uievent, "LeaveRoom");

        match.InfoWindow = Ui("InfoWindow", canvas, false);
        Label("Message", match.InfoWindow.transform);

        match.Timeout = Ui("Timeout", canvas, false);
        Label("info", match.Timeout.transform, "No opponent found");
        Button("Retry", match.Timeout.transform, gm.Uievent, "RetryToConnectMultiplayer").Shows(match.Timeout, false);
        Button("Home", match.Timeout.transform, gm.Uievent, "LoadScene");

        GameObject finish = Ui("MatchFinish", canvas, false);
        match.MatchFinishWindow = finish;
        match.MatchStatus = Label("MatchStatus", finish.transform);
        match.ShowCoinsStatus = Label("CoinsStatus", finish.transform);
        match.WinsStatus = Label("WinsStatus", finish.transform);
        match.MatchWinImage = Picture("Win", finish.transform, false).gameObject;
        match.MatchLoseImage = Picture("Lose", finish.transform, false).gameObject;
        match.DhoolMatchWin = Ui("Dhool", finish.transform, false);
        match.RematchBtn = Button("Rematch", finish.transform, match, "ReMatch");
        Button("Home", finish.transform, gm.Uievent, "LoadScene");

        GameObject networkObject = Obj("PhotonNetworkManager");
        // PUN matches a PhotonView across clients by its viewID, so this id must be the same on
        // both players' devices.
        networkObject.AddComponent<PhotonView>().viewID = 1;
        var network = networkObject.AddComponent<PhotonNetworkManager>();
        // The network manager gets the match's own loader and name labels rather than new ones, so
        // both scripts write into one set of widgets.
        network.Loader = match.Loader;
        network.info = Label("NetworkInfo", canvas);
        network.P1Name = match.P1Name;
        network.P2Name = match.P2Name;
        network.profilePicP1 = Picture("P1Pic", hud.transform);
        network.profilePicP2 = Picture("P2Pic", hud.transform);
        BuildInvitationPanels(canvas, match, gm.Uievent);
        // Slot 0 holds the spawner's playerKancha and slots 1 to 7 hold kanchay[0] to kanchay[6]
        // (i = 1 takes kanchay[0], i = 7 takes kanchay[6]); kanchay needs at least seven entries
        // or the loop throws.
        network.Kanchay = new GameObject[8];
        network.Kanchay[0] = spawner.playerKancha;
        for (int i = 1; i < 8; i++) network.Kanchay[i] = spawner.kanchay[i - 1];
    }
}
