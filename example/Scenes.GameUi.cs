/*
 * Builds the game scene's canvas and its panels from code. Each panel, label and button is stored
 * in a field of GameManagerController, UiEvents or a menu component so that those components can
 * reach it. BuildGameUi makes the canvas and panels and calls BuildInventory last for the shop,
 * inventory, coins and grounds panels. BuildTutor runs later and finds the canvas and its hud
 * again by name. BuildInvitationPanels takes its canvas and targets as arguments, so the selection
 * menu adds the same panels to its own canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using static SceneKit;

/// <summary>
/// The game scene's canvas, "UICanvas": the hud, the level map, the tutorial, the pause, inventory,
/// grounds and shop panels, the level-completed, get-tries, game-over and alert panels, and the
/// online match's hud and windows.
/// </summary>
public static partial class Scenes
{
    static void BuildGameUi(GameManagerController gm, GameInputController input, LevelManger level)
    {
        // BuildTutor finds this canvas by the name UICanvas, and BuildTutor and BuildInventory
        // find the Hud under it by name.
        Transform canvas = Ui("UICanvas", null).transform;
        var ui = Obj("UIEvent", canvas).AddComponent<UiEvents>();
        gm.Uievent = ui;
        ui.InputController = input.gameObject;

        // The hud.
        GameObject hud = Ui("Hud", canvas);
        gm.Score = Label("Score", hud.transform, "0");
        // gm.Score and UpdateScore point at the one Text created here.
        hud.AddComponent<UpdateScore>().Score = gm.Score;
        Text hudCoins = Label("Coins", hud.transform);
        hudCoins.gameObject.AddComponent<UpdateCoins>().Coins = hudCoins;
        gm.Playertries = Many(3, i => (GameObject)Picture("Try" + (i + 1), hud.transform).gameObject);
        gm.PowerupHudSlider = Ui("PowerUpHealth", hud.transform, false).AddComponent<Slider>();
        // The power-up slider runs from 0 to 100, like the striker tabs' sliders in the inventory.
        gm.PowerupHudSlider.maxValue = 100;
        Label("Name", gm.PowerupHudSlider.transform);
        Button("Pause", hud.transform, ui, "pause_btn");
        Button("Inventory", hud.transform, ui, "powerup_show_hud");

        // The level map.
        GameObject map = Ui("Stages", canvas, false);
        var stages = map.AddComponent<Stages>();
        stages.scrollview = map.AddComponent<ScrollRect>();
        stages.Parent = Ui("Content", map.transform).transform;
        // stages.Parent and the scroll view's content are the same Content transform.
        stages.scrollview.content = (RectTransform)stages.Parent;
        stages.coinsCounter = Label("Coins", map.transform);
        stages.lockedstar = Sprite("lockedstar");
        stages.unlockedstar = Sprite("unlockedstar");
        stages.tab = Prefab("Tab", tab =>
        {
            tab.AddComponent<RectTransform>();
            var stage = tab.AddComponent<Stage>();
            tab.AddComponent<Image>();
            // Each level tab's button calls both play_click_sound and play_level on its Stage.
            tab.AddComponent<Button>().Also(stage, "play_click_sound").Also(stage, "play_level");
            Label("LevelCount", tab.transform);
            Label("_socrecounter", tab.transform);
            for (int i = 1; i <= 3; i++) Picture("star" + i, tab.transform);
        });
        stages.nextlevel = Prefab("NextLevel", tab =>
        {
            tab.AddComponent<RectTransform>();
            var buy = tab.AddComponent<BuyNextLevel>();
            // This unlock price of 25 is separate from gm.Levelprice, also 25, set in the game
            // scene; changing one leaves the other.
            buy.level_price = 25;
            tab.AddComponent<Image>();
            tab.AddComponent<Button>().Also(buy, "setLevelToUnlock");
            Label("LevelCount", tab.transform, "Unlock Next Level");
        });
        Button("Home", map.transform, ui, "home_Map");
        gm.Stages_panel = map;
        gm.stagesController = stages;
        gm.Scrollview = stages.scrollview;
        GameObject levelMarker = Ui("0", map.transform);
        Label("LevelNumber", levelMarker.transform).gameObject.AddComponent<UpdateLevelMap>();
        var lastPosition = map.AddComponent<SetScrollLastPosition>();
        lastPosition.scrollview = stages.Parent.gameObject;
        // A persistent listener binds SetScrollLastPosition.OnValueChanged to every change of the
        // map's scroll position.
        stages.scrollview.onValueChanged.AddPersistentListener(lastPosition, "OnValueChanged");

        // Pause and quit.
        ui.pause_panel = Ui("Pause", canvas, false);
        // The level is read when the label is enabled, so it sits on a panel shown during a level.
        Text levelLabel = Label("Level", ui.pause_panel.transform);
        levelLabel.gameObject.AddComponent<UpdateLevel>().level_count = levelLabel;
        Button("Continue", ui.pause_panel.transform, ui, "continue_btn").Shows(ui.pause_panel, false);
        Button("Restart", ui.pause_panel.transform, ui, "restart_btn").Shows(ui.pause_panel, false);
        // Home goes to quitToHomeConfirmation with the question text, and the QuitConfirmation
        // panel below holds the Yes and No that follow.
        Button("Home", ui.pause_panel.transform, ui, "quitToHomeConfirmation", "Do you want to quit to home?");
        ui.soundButton = Button("Sound", ui.pause_panel.transform, ui, "setSoundState");
        ui.musicButton = Button("Music", ui.pause_panel.transform, ui, "setMusicState");
        ui.quitConfirmation = Ui("QuitConfirmation", canvas, false);
        Button("Yes", ui.quitConfirmation.transform, ui, "quitToHome");
        Label("info", ui.quitConfirmation.transform);
        Button("No", ui.quitConfirmation.transform).Shows(ui.quitConfirmation, false);

        // Alerts: the level-unlock alert is the same panel as the general alert.
        ui.alert_panel = Ui("Alert", canvas, false);
        Label("info", ui.alert_panel.transform);
        Button("yes", ui.alert_panel.transform, ui, "buyNextLevel");
        Button("No", ui.alert_panel.transform).Shows(ui.alert_panel, false);
        Button("ok", ui.alert_panel.transform, ui, "ok_alert_panel");
        gm.levekunlocked_alert = ui.alert_panel;
        ui.alert_coins_panel = Ui("CoinsAlert", canvas, false);
        Label("info", ui.alert_coins_panel.transform);
        Button("ok", ui.alert_coins_panel.transform).Shows(ui.alert_coins_panel, false);
        // Watch here, Watch on the get-tries panel and FreeCoins in the coins panel all call
        // ShowRewardedVedio.
        Button("Watch", ui.alert_coins_panel.transform, ui, "ShowRewardedVedio");

        // The end of a level.
        GameObject done = Ui("LevelCompleted", canvas, false);
        gm.levelcompleted_panel = done;
        Label("_level_count", done.transform);
        gm.ScoreCounter = Label("ScoreCounter", done.transform, "0");
        gm.CoinLevelCompleted = Label("Coins", done.transform, "0");
        gm.stars = Many(3, i => (GameObject)Picture("Star" + (i + 1), done.transform, false).gameObject);
        gm.BtnPlayNext = Button("Next", done.transform, ui, "next_levelCompleted").Shows(done, false).gameObject;
        Button("Retry", done.transform, ui, "retry_LevelCompleted").Shows(done, false);
        // Map hides the completed panel and shows the level map.
        Button("Map", done.transform, ui, "btn_back_levelcompleted").Shows(done, false).Shows(map);

        gm.getTries_panel = Ui("GetTries", canvas, false);
        ui.getTries_coins = Label("Coins", gm.getTries_panel.transform);
        ui.getTries_coins.gameObject.AddComponent<UpdateCoins>().Coins = ui.getTries_coins;
        Button("GetTries", gm.getTries_panel.transform, ui, "GetTries");
        Button("Watch", gm.getTries_panel.transform, ui, "ShowRewardedVedio");
        ui.gameover_panel = Ui("GameOver", canvas, false);
        Text reward = Label("Score", ui.gameover_panel.transform);
        reward.gameObject.AddComponent<UpdateReward>().score = reward;
        // This Close belongs to the get-tries panel but is built after the game-over panel, since
        // Shows needs that panel to exist. It swaps the two panels.
        Button("Close", gm.getTries_panel.transform, ui, "close_getTriesPanel").Shows(gm.getTries_panel, false).Shows(ui.gameover_panel);
        Button("Retry", ui.gameover_panel.transform, ui, "retry_GameOver").Shows(ui.gameover_panel, false);
        ui.GameOver_UseCoinsToUnlockNext = Button("UnlockNext", ui.gameover_panel.transform, ui, "unlockNextLevelUsingCoins").gameObject;
        Button("Home", ui.gameover_panel.transform, ui, "close_gameOver");

        // These are the coin labels the manager holds: the hud's, the get-tries panel's and the
        // map's. BuildInventory appends the shop's label as a fourth.
        gm.coins = new[] { hudCoins, ui.getTries_coins, stages.coinsCounter };
        gm.KanchaSelectionPanel = Ui("KanchaSelection", canvas, false);
        gm.Startlevel_Panel = Ui("StartLevel", canvas, false);
        gm.StartLevelPanelCoinsInfo = Label("Coins", gm.Startlevel_Panel.transform);
        gm.StartLevelPanelpointsInfo = Label("Points", gm.Startlevel_Panel.transform);
        gm.playground_popup = Ui("PlaygroundPopup", canvas, false);
        gm.coins_panel = Ui("CoinsPanel", canvas, false);

        BuildInventory(canvas, ui, input, gm);
    }

    /// <summary>
    /// The first-play tutorial. Built after the online match's manager: TutorController's Start,
    /// which hides the hud until the tutorial ends, must run after MultiplayerManager's, which
    /// shows it outside a match.
    /// </summary>
    static void BuildTutor(GameManagerController gm)
    {
        // GameObject.Find sees only active objects, so UICanvas must be active when this runs.
        Transform canvas = GameObject.Find("UICanvas").transform;
        UiEvents ui = gm.Uievent;
        var tutor = Obj("Tutor", canvas).AddComponent<TutorController>();
        gm.tutorcontroller = tutor;
        tutor.hud = canvas.Find("Hud").gameObject;
        tutor.Stages_panel = gm.Stages_panel;
        // The tutorial's text stays shown while the tutorial hides the hud.
        gm.tutorial = Label("Tutorial", canvas);
        tutor.handanimation = Prefab("handAnimation");
        tutor.tutorial_slides = Ui("TutorialSlides", canvas, false);
        Button("Close", tutor.tutorial_slides.transform).Shows(tutor.tutorial_slides, false);
        // The slides fade away over 20 s; a hand on them goes up and back as a swipe hint.
        var fade = tutor.tutorial_slides.AddComponent<FadeIn_Effect>();
        // The fade is given a CanvasGroup on the slides, whose alpha covers the whole panel with
        // its children.
        fade._Tutor = tutor.tutorial_slides.AddComponent<CanvasGroup>();
        var swipeHint = Picture("Hand", tutor.tutorial_slides.transform).gameObject.AddComponent<PingPong>();
        swipeHint.pointB = new Vector3(0, 150, 0);
        swipeHint.maxSpeed = 1f;
        tutor.kanchayinfo_panel = Ui("KanchaInfo", canvas, false);
        Label("info", tutor.kanchayinfo_panel.transform, "Hit the target marble with your striker, then pot the striker.");
        // Play hides the info panel and calls play_startLevel.
        Button("Play", tutor.kanchayinfo_panel.transform, ui, "play_startLevel").Shows(tutor.kanchayinfo_panel, false);
        gm.TutorialCompleted = Ui("TutorialCompleted", canvas, false);
        // The tutorial's Next calls the same next_levelCompleted as the level-completed panel.
        Button("Next", gm.TutorialCompleted.transform, ui, "next_levelCompleted").Shows(gm.TutorialCompleted, false);
    }

    /// <summary>
    /// The pause shop: the striker inventory, the grounds and the shop they send to.
    /// </summary>
    static void BuildInventory(Transform canvas, UiEvents ui, GameInputController input, GameManagerController gm)
    {
        ShopDetails shop = BuildShop(canvas);
        GameObject shopPanel = shop.gameObject;
        // The inventory's and the grounds' purchase requests go to the shop while it is closed, so
        // its alert and confirmation sit on the canvas, above every panel.
        shop.alert_panel.name = "ShopAlert";
        // SetParent with worldPositionStays false keeps each panel's local layout under the
        // canvas.
        shop.alert_panel.transform.SetParent(canvas, false);
        shop.confirmation_panel.name = "ShopConfirmation";
        shop.confirmation_panel.transform.SetParent(canvas, false);
        // The shop's coin label is refreshed with the game's own after a purchase.
        gm.coins = System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Append(gm.coins, shopPanel.transform.Find("Coins").GetComponent<Text>()));

        ui.inventory = Ui("Inventory", canvas, false);
        Transform bg = Ui("_bg", ui.inventory.transform).transform;
        // The inventory's coins button only opens the coins panel; that panel's own buttons are
        // wired below.
        Button("coins", bg).Shows(gm.coins_panel);
        // The coins panel it opens: the coin packs, the ad removal and its restore, free coins.
        Transform cp = gm.coins_panel.transform;
        Button("Pack100", cp, ui, "buy_pack1");
        Button("Pack250", cp, ui, "buy_pack2");
        Button("FreeCoins", cp, ui, "ShowRewardedVedio");
        var restore = gm.coins_panel.AddComponent<RestorePurchase>();
        // Remove ads and Restore each call their UiEvents method and
        // RestorePurchase.restorePurchse, and RestorePurchase keeps both buttons.
        restore.removeAd = Button("RemoveAds", cp, ui, "remove_Ads").Also(restore, "restorePurchse");
        restore.restoreAd = Button("Restore", cp, ui, "RestorePurchase").Also(restore, "restorePurchse");
        Button("Close", cp).Shows(gm.coins_panel, false);
        Button("Shop", ui.inventory.transform).Shows(shopPanel);
        Button("Close", ui.inventory.transform, ui, "powerup_close_hud").Shows(ui.inventory, false);
        var inventory = ui.inventory.AddComponent<LoadInventory>();
        inventory.Parent = Ui("Content", ui.inventory.transform).transform;
        inventory.scrollview = ui.inventory.AddComponent<ScrollRect>();
        inventory.shopdetail = shop;
        inventory.tab = Prefab("StrikerTab", tab =>
        {
            tab.AddComponent<RectTransform>();
            tab.AddComponent<Strikers>();
            Picture("_frame", tab.transform);
            Label("Name", tab.transform);
            Label("Feature", tab.transform);
            Ui("Slider", tab.transform).AddComponent<Slider>().maxValue = 100;
            // The tab's button carries its caption as a Text child named Text.
            Label("Text", Button("button", tab.transform).transform);
        });
        // Every public string field of LoadInventory whose name ends in _feature gets the text
        // before that suffix plus " striker"; a field speedy_feature would read "speedy striker".
        // Replace removes every "_feature" in the name, not only the last.
        foreach (var field in typeof(LoadInventory).GetFields())
            if (field.FieldType == typeof(string) && field.Name.EndsWith("_feature")) field.SetValue(inventory, field.Name.Replace("_feature", "") + " striker");
        var populate = ui.inventory.AddComponent<PopulateScrollview>();
        populate.loadinventory = inventory;
        populate.Input = input.gameObject;
        // The shop gets back both the inventory and its populate component, so the two refer to
        // each other.
        shop.loadinventory = inventory;
        shop.populate = populate;

        GameObject grounds = Ui("Grounds", canvas, false);
        var load = grounds.AddComponent<LoadGrouds>();
        load.hlg = (RectTransform)Ui("hlg", grounds.transform).transform;
        load.Shop = shop;
        load.store = shopPanel;
        // A ground tab is a child of hlg with a Ground component and a button whose caption is a
        // Text child.
        GameObject GroundTab(string name)
        {
            GameObject tab = Ui(name, load.hlg);
            tab.AddComponent<Ground>();
            Label("Text", Button("button", tab.transform).transform);
            return tab;
        }
        load.dry = GroundTab("DrySoil");
        load.wet = GroundTab("WetSoil");
        load.sandy = GroundTab("SandySoil");
        load.greeny = GroundTab("GrassySoil");
        load.rocky = GroundTab("RockySoil");
        Button("Close", grounds.transform).Shows(grounds, false);
        ui.groundsInventory = load;
        shop.loadgrounds = load;
        // The Grounds button goes on the hud found by name, so the Hud made in BuildGameUi must
        // already exist.
        Button("Grounds", canvas.Find("Hud")).Shows(grounds);
    }

    /// <summary>
    /// The chat's invitation and decline panels, found by name under "UICanvas": the box is child
    /// 0, its message Text child 1. Their buttons call the scene's own AcceptInvite, DeclineInvite
    /// and DeclineOk_Click.
    /// </summary>
    public static void BuildInvitationPanels(Transform uiCanvas, Component invites, Component declineOk)
    {
        // The panel names stay exactly as written, because the panels are looked up by them.
        GameObject invite = Ui("InviatationPanel", uiCanvas, false);
        Transform box = Ui("Box", invite.transform).transform;
        // Title is made before Message, which makes Message the box's child 1.
        Label("Title", box, "Invitation");
        Label("Message", box);
        Button("Accept", box, invites, "AcceptInvite");
        Button("Decline", box, invites, "DeclineInvite");
        GameObject decline = Ui("InviatationDeclinePanel", uiCanvas, false);
        Transform declineBox = Ui("Box", decline.transform).transform;
        Label("Title", declineBox, "Declined");
        Label("Message", declineBox);
        // Accept and Decline call methods on invites, and Ok calls one on declineOk. The selection
        // menu passes its GameSelection as both.
        Button("Ok", declineBox, declineOk, "DeclineOk_Click");
    }
}
