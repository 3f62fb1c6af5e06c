using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using static SceneKit;

/// <summary>
/// The main menu scene: LevelPanelUIEvents on "UIEvent" and the panels, fans, labels and buttons
/// it drives, the menu's helper scripts (UpdateCoins, UpdateCummolativeScore, UIKanchaSelection,
/// TutorialToggle, RestorePurchase, QUIT, LoadCustomBanner, VedioStreaming, GenericDialog), the
/// chat invitation popups ChatManager looks up under "UICanvas", and the shop.
/// </summary>
public static partial class Scenes
{
    static void BuildMainMenu()
    {
        var ui = Obj("UIEvent").AddComponent<LevelPanelUIEvents>();
        ui.speed = 0.1f;
        ui.enable_setting = Sprite("enable_setting");
        ui.disable_setting = Sprite("disable_setting");
        ui.enable_share = Sprite("enable_share");
        ui.disable_share = Sprite("disable_share");

        Transform canvas = Ui("Canvas", null).transform;

        // A menu button: calls the UIEvent method and plays the click sound, as wired in the editor.
        Button MenuButton(string name, Transform parent, string method = null, params object[] args)
        {
            Button b = method == null ? Button(name, parent) : Button(name, parent, ui, method, args);
            return b.Also(ui, "play_click_sound");
        }

        // ---- the panels the menu opens (built first so the menu's buttons can show them) ----
        GameObject Panel(string name) => Picture(name, canvas, false).gameObject;

        GameObject multiplayerMenu = Panel("MultiplayerMenu");
        GameObject quickMatch = Panel("QuickMatchPanel");
        GameObject coinsPanel = Panel("CoinsPanel");
        GameObject outOfCoins = Panel("OutOfCoins");
        GameObject alert = Panel("AlertBox");
        GameObject quit = Panel("QuitConfirmation");
        GameObject leaderboard = Panel("Leaderboard");
        GameObject selection = Panel("KanchaSelectionPanel");
        GameObject company = Panel("CompanyInfo");
        GameObject tutorial = Panel("TutorialPanel");
        GameObject loader = Panel("Loader");
        GameObject dialog = Panel("Dialog");
        ShopDetails shop = BuildShop(canvas);

        // ---- the menu ----
        Transform menu = Ui("Menu", canvas).transform;
        ui.mainmenu = menu.gameObject;

        ui.Kancha = Picture("Kancha", menu).gameObject;

        Transform profile = Ui("Profile", menu).transform;
        ui.ProfilePic = Picture("Pic", profile);
        ui.DisplayName = Label("Name", profile, "Player");
        ui.CountryName = Label("Country", profile);

        Button coinsButton = MenuButton("Coins", menu).Shows(coinsPanel);
        Text menuCoins = Label("Amount", coinsButton.transform, "0");
        coinsButton.gameObject.AddComponent<UpdateCoins>().Coins = menuCoins;

        Text score = Label("Score", menu, "0");
        score.gameObject.AddComponent<UpdateCummolativeScore>().score = score;

        GameObject banner = Picture("banner", menu).gameObject;
        banner.AddComponent<LoadCustomBanner>();

        MenuButton("Play", menu, "Level_Menu_Play");
        MenuButton("Multiplayer", menu, "MultiplayerButtonEvent");
        MenuButton("Online", menu).Shows(multiplayerMenu);
        MenuButton("Shop", menu).Shows(shop.gameObject);
        ui.LeaderboardButton = MenuButton("Leaderboard", menu, "ShowLeaderboard");
        MenuButton("FreeCoins", menu, "watchRewardedVedio");
        MenuButton("Quit", menu).Shows(quit);

        // Settings fan: the Setting button reveals these one by one.
        ui.Setting = MenuButton("Setting", menu, "settingButton");
        Transform settingFan = Ui("SettingButtons", menu).transform;
        ui.soundBtn = MenuButton("Sound", settingFan, "setSound");
        ui.musicBtn = MenuButton("Music", settingFan, "setMusic");
        Button tutorialButton = MenuButton("Tutorial", settingFan).Shows(tutorial);
        Button selectionButton = MenuButton("Selection", settingFan, "ShowKanchaSelectionPanel");
        Button infoButton = MenuButton("Info", settingFan, "BtnInfo_Click");
        ui.SettingButtons = new[]
        {
            ui.soundBtn.gameObject, ui.musicBtn.gameObject, tutorialButton.gameObject,
            selectionButton.gameObject, infoButton.gameObject,
        };

        // Share fan: rate us and the studio's links.
        ui.Share = MenuButton("Share", menu, "shareButton");
        Transform shareFan = Ui("SocialButtons", menu).transform;
        ui.socialButtons = new[]
        {
            MenuButton("RateUs", shareFan, "rateUs").gameObject,
            MenuButton("MoreGames", shareFan, "moreGames").gameObject,
            MenuButton("Studio", shareFan, "talvaza").gameObject,
        };

        // ---- multiplayer ----
        ui.multiplayer_menu = multiplayerMenu;
        MenuButton("QuickMatch", multiplayerMenu.transform, "ConnectMultiplayer").Shows(quickMatch);
        MenuButton("Friends", multiplayerMenu.transform, "MultiplayerButtonEvent");
        MenuButton("Back", multiplayerMenu.transform).Shows(multiplayerMenu, false);

        ui.QuickMatchPanel = quickMatch;
        Label("info", quickMatch.transform, "Looking for an opponent...");
        MenuButton("Cancel", quickMatch.transform, "no_timer_popup");

        // ---- coins, purchases and ads ----
        ui.coins_panel = coinsPanel;
        Transform cp = coinsPanel.transform;
        Text panelCoins = Label("Coins", cp, "0");
        MenuButton("Pack100", cp, "buy_pack1");
        MenuButton("Pack250", cp, "buy_pack2");
        MenuButton("FreeCoins", cp, "watchRewardedVedio");
        var restore = coinsPanel.AddComponent<RestorePurchase>();
        restore.removeAd = MenuButton("RemoveAds", cp, "remove_Ads");
        restore.restoreAd = MenuButton("Restore", cp, "RestorePurchase");
        restore.removeAd.Also(restore, "restorePurchse");
        restore.restoreAd.Also(restore, "restorePurchse");
        MenuButton("Close", cp).Shows(coinsPanel, false);

        ui.outOfCoins = outOfCoins;
        Label("info", outOfCoins.transform, "You need 10 coins to play online.");
        MenuButton("WatchVideo", outOfCoins.transform, "watchRewardedVedio");
        MenuButton("BuyCoins", outOfCoins.transform).Shows(outOfCoins, false).Shows(coinsPanel);
        MenuButton("Close", outOfCoins.transform).Shows(outOfCoins, false);

        ui.coins = new[] { menuCoins, panelCoins, shop.transform.Find("Coins").GetComponent<Text>() };

        // ---- alert, quit ----
        ui.AlertBox = alert;
        Label("info", alert.transform);
        MenuButton("Ok", alert.transform).Shows(alert, false);

        ui.quitConfirmation = quit;
        Label("info", quit.transform, "Do you want to quit?");
        MenuButton("Yes", quit.transform, "quitApplication");
        MenuButton("No", quit.transform).Shows(quit, false);
        Obj("QUIT").AddComponent<QUIT>().quitConfirmation = quit;

        // ---- leaderboard: the panel, its scroll, and the rows LoadLeaderboard puts there. The
        // board arrives while the panel is hidden, and a hidden object's components do not start,
        // so LoadLeaderboard sits on the menu's Leaderboard button. ----
        ui.Leaderboard = leaderboard;
        var scroll = Ui("Scroll", leaderboard.transform).AddComponent<ScrollRect>();
        scroll.content = (RectTransform)Ui("Content", scroll.transform).transform;
        ui.parentContent = scroll.content;
        var rows = ui.LeaderboardButton.gameObject.AddComponent<LoadLeaderboard>();
        rows.Parent = scroll.content;
        rows.row = Prefab("Row", row =>
        {
            row.AddComponent<RectTransform>();
            foreach (string column in new[] { "Position", "Name", "Score" }) Label(column, row.transform);
        });
        MenuButton("Close", leaderboard.transform).Shows(leaderboard, false);

        // ---- marble selection mode (auto / manual target) ----
        ui.KanchaSelectionPanel = selection;
        Transform box = Picture("_bg", selection.transform).transform;
        Label("info", box, "How do you want to pick the target marble?");
        var mode = box.gameObject.AddComponent<UIKanchaSelection>();
        mode.Auto = Button("Auto", box, mode, "SelectAuto").Also(ui, "play_click_sound");
        mode.Manual = Button("Manual", box, mode, "SelectManual").Also(ui, "play_click_sound");
        MenuButton("Ok", box, "HideKanchaSelectionPanel");

        // ---- company info ----
        ui.CompanyInfoPanel = company;
        ui.TalvaZa = MenuButton("TalvaZa", company.transform, "talvaza").gameObject;
        ui.BtnFacebook = Picture("Facebook", company.transform).gameObject;
        ui.BtnTwitter = Picture("Twitter", company.transform).gameObject;
        ui.BtnYoutube = Picture("Youtube", company.transform).gameObject;
        MenuButton("Close", company.transform).Shows(company, false);

        // ---- tutorial settings: two toggles (On/Off buttons set them) and the tutorial video ----
        Transform tp = tutorial.transform;
        var toggles = tutorial.AddComponent<TutorialToggle>();
        toggles.handAnimation = MakeToggle("HandAnimation", tp, toggles, "handAnimationToggle");
        toggles.tutorial = MakeToggle("Tutorial", tp, toggles, "tutorialToggle");
        var video = Ui("Video", tp).AddComponent<VedioStreaming>();
        video.Image = video.gameObject.AddComponent<RawImage>();
        video.VideoToPlay = new VideoClip { name = "tutorial" };
        MenuButton("Close", tp).Shows(tutorial, false);

        // ---- login loader (hidden by LevelPanelUIEvents when the login answers) ----
        ui.loader = loader;
        Label("Status", loader.transform, "Logging in...");

        // ---- a two-choice dialog (GenericDialog: opened by code with its two actions) ----
        var generic = dialog.AddComponent<GenericDialog>();
        Label("info", dialog.transform);
        SetPrivate(generic, "_yes", Button("Yes", dialog.transform));
        SetPrivate(generic, "_no", Button("No", dialog.transform));
        SetPrivate(generic, "_cancel", Button("Cancel", dialog.transform));

        // ---- chat invitations (ChatManager finds "UICanvas" and these by name, and the text at
        // GetChild(0).GetChild(1)) ----
        Transform popups = Ui("UICanvas", null).transform;
        GameObject invite = Picture("InviatationPanel", popups, false).gameObject;
        Transform inviteBox = Picture("Box", invite.transform).transform;
        Label("Title", inviteBox, "Invitation");
        Label("Message", inviteBox);
        MenuButton("Accept", inviteBox, "AcceptInvite");
        MenuButton("Decline", inviteBox, "DeclineInvite");
        ui.popupinvite = invite;

        GameObject declined = Picture("InviatationDeclinePanel", popups, false).gameObject;
        Transform declinedBox = Picture("Box", declined.transform).transform;
        Label("Title", declinedBox, "Declined");
        Label("Message", declinedBox);
        MenuButton("Ok", declinedBox, "DeclineOk_Click");

        // A toggle (on, as set in the editor) whose change calls target's method, with On and Off
        // buttons under it that set it, since the host clicks buttons only.
        Toggle MakeToggle(string name, Transform parent, Component target, string method)
        {
            GameObject go = Ui(name, parent);
            go.AddComponent<Image>().sprite = Sprite(name);
            var toggle = go.AddComponent<Toggle>();
            toggle.isOn = true;
            toggle.onValueChanged.AddPersistentListener(target, method);
            Button("On", go.transform, toggle, "set_isOn", true);
            Button("Off", go.transform, toggle, "set_isOn", false);
            return toggle;
        }

        // A private serialized field, as the inspector sets it.
        void SetPrivate(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public)
                .SetValue(target, value);
        }
    }
}
