/*
 * Runs the in-game UI: buttons call its public methods to pause, resume, retry, move on to or buy
 * levels, spend coins on more tries, and start ads and in-app purchases. Many of these paths end
 * in enableInput, which sets GameManagerController.StartGame and raises OnGameStart.
 * SubscribeToEvents adds listeners that credit coins after a rewarded ad and apply purchases by
 * product id. Coin balances live in PlayFabManager.Stats, and coin changes are saved with
 * SaveToPlayerPref(true). The isSuccess flag links buyNextLevel to ok_alert_panel, so the OK press
 * after an unlock opens the stages panel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class UiEvents : BroadcasterAndReciever
{
    /// <summary>
    /// Other scripts reach this UI through this field, and each Awake overwrites it, so the
    /// instance that woke last wins.
    /// </summary>
    public static UiEvents Instance;
    public GameObject pause_panel;
    public GameObject inventory;
    public Button soundButton;
    public Button musicButton;
    /// <summary>
    /// This object must carry a GameInputController, because several methods switch its
    /// InputDisbaled flag to block or allow gameplay input while panels are open.
    /// </summary>
    public GameObject InputController;

    /// <summary>
    /// Must have a child named info with a Text component, which ShowAlertBox fills in.
    /// </summary>
    public GameObject alert_panel;

    /// <summary>
    /// Shown when coins run short; its info child's Text holds the reason, and the rewarded-ad
    /// listener hides it again once coins reach the play cost.
    /// </summary>
    public GameObject alert_coins_panel;
    public GameObject gameover_panel;
    /// <summary>
    /// Only buyNextLevel sets this, after a successful unlock, and ok_alert_panel reads it to
    /// decide whether OK also swaps the game-over panel for the stages panel.
    /// </summary>
    bool isSuccess;

    public GameObject quitConfirmation;

    public Text getTries_coins;

    /// <summary>
    /// close_getTriesPanel hides this once 200 stages exist, because no further level can be
    /// bought.
    /// </summary>
    public GameObject GameOver_UseCoinsToUnlockNext;

    public LoadGrouds groundsInventory;

    void Awake()
    {
        Instance = this;
    }

    protected override void Start()
    {
        base.Start();
        // Sets each toggle button's sprite from the shared audio flags, so the buttons show the
        // stored state when the scene starts.
        if (Singleton.isMusicOn)
        {
            soundButton.GetComponent<Image>().sprite = AudioManager.Instance.soundBtnEnabledImage;
        }
        else
        {
            soundButton.GetComponent<Image>().sprite = AudioManager.Instance.soundBtnDisabledImage;
        }
        if (Singleton.isSoundOn)
        {
            musicButton.GetComponent<Image>().sprite = AudioManager.Instance.musicBtnEnabledImage;
        }
        else
        {
            musicButton.GetComponent<Image>().sprite = AudioManager.Instance.musicBtnDisabledImage;
        }
    }


    public void ShowAlertBox(string message)
    {
        // Find returns null when the panel has no child named info, and the GetComponent call then
        // throws.
        alert_panel.transform.Find("info").GetComponent<Text>().text = message;
        alert_panel.SetActive(true);
    }

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();

        // Each rewarded ad adds a fixed 10 coins. The low-coins panel closes once the balance
        // reaches the play cost, which is what GetTries deducts.
        EventSys.OnRewardedAdSucessfull.AddListener(() =>
        {
            Singleton.Instance.UpdateCoins(10);
            GameManagerController.Instance.updateCoins();
            ShowAlertBox("You Have Successfully Earned 10 Coins");
            PlayFabManager.SaveToPlayerPref(true);

            if (PlayFabManager.Stats.coins >= Singleton.PlayCost)
            {
                alert_coins_panel.SetActive(false);
            }


        });

        EventSys.OnPurchaseSuccessEvent.AddListener((id) =>
        {
            // These product ids must match the ones that buy_pack1, buy_pack2 and remove_Ads pass
            // to UnityIAP.BuyProductId; any other id matches no case and changes nothing.
            switch (id)
            {
                case "com_100_coins":
                    Singleton.Instance.UpdateCoins(100);
                    GameManagerController.Instance.updateCoins();
                    SendData();
                    PlayFabManager.SaveToPlayerPref(true);
                    break;

                case "com_250_coins":
                    Singleton.Instance.UpdateCoins(250);
                    GameManagerController.Instance.updateCoins();
                    PlayFabManager.SaveToPlayerPref(true);
                    SendData();
                    break;

                case "com_ads_remove":
                    // Setting removeAds to 1 stops the interstitials that pause_btn and
                    // close_getTriesPanel show only while it is 0.
                    PlayFabManager.Stats.removeAds = 1;
                    PlayFabManager.SaveToPlayerPref(true);
                    SendData();
                    break;
            }
        });
    }

    private void SendData()
    {
        // Uploads the string stored under the gdp PlayerPrefs key as custom user data, keyed by
        // the data entry of PlayFabManager.playerdatatype.
        OnlineServices.SaveUserCustomData(PlayFabManager.playerdatatype.data.ToString(), PlayerPrefs.GetString("gdp"));
    }

    public void tutorialCompleted()
    {
        // Changes only the in-memory flag and does not save it; play_startLevel reads it to switch
        // to the single-player HUD.
        PlayFabManager.Stats.firstTimePlay = true;
    }

    /// <summary>
    /// setCameraLayer and resetCameraLayers both just call enableInput, so either one marks the
    /// game as started and raises OnGameStart.
    /// </summary>
    public void setCameraLayer()
    {
        enableInput();
    }

    public void resetCameraLayers()
    {
        enableInput();
    }

    public void enableInput()
    {
        // StartGame is set before OnGameStart is raised, so any listener that reads it sees true.
        GameManagerController.Instance.StartGame = true;
        EventSys.OnGameStart.Invoke();
    }

    public void powerup_show_hud()
    {
        // Does nothing while the ball is rolling, so the shop cannot open while a ball is in
        // motion.
        if (!GameManagerController.Instance.IsBallRolling)
        {
            InputController.GetComponent<GameInputController>().InputDisbaled = true;
            setCameraLayer();
            inventory.SetActive(true);
            // setCameraLayer has just set StartGame to true, so this branch runs every time the
            // ball is not rolling; it pauses play, stops audio and shows the shop.
            if (GameManagerController.Instance.StartGame)
            {
                GameManagerController.Instance.IsPauseShop = true;
                GameManagerController.Instance.StartGame = false;
                AudioManager.Instance.stopSingle();
                AudioManager.Instance.stopExtraSFx(AudioManager.Instance.soundSource2);
                inventory.transform.Find("_bg").transform.Find("coins").GetComponent<Button>().interactable = true;
                inventory.transform.Find("Shop").gameObject.SetActive(true);
                inventory.SetActive(true);
            }
        }
    }

    public void powerup_close_hud()
    {
        // Undoes powerup_show_hud: it unblocks input, restarts play through enableInput, clears
        // IsPauseShop and resumes the background and fuse sounds.
        InputController.GetComponent<GameInputController>().InputDisbaled = false;
        resetCameraLayers();
        GameManagerController.Instance.IsPauseShop = false;
        AudioManager.Instance.resumeBGSound();
        AudioManager.Instance.resumeFuseSound();
    }

    public void pause_btn()
    {
        if (!GameManagerController.Instance.IsBallRolling)
        {
            setCameraLayer();
            // This must come after setCameraLayer, which sets StartGame to true; in this order the
            // game ends up paused.
            GameManagerController.Instance.StartGame = false;
            pause_panel.SetActive(true);
            AudioManager.Instance.stopSingle();
            AudioManager.Instance.stopExtraSFx(AudioManager.Instance.soundSource2);

            // Interstitials show only while removeAds is 0, and the com_ads_remove purchase sets
            // it to 1.
            if(PlayFabManager.Stats.removeAds == 0)
            {
                AdSys.ShowInterstitial();
            }
            // Reset to 0 whether or not an ad was shown.
            LevelPanelUIEvents.isShowAd = 0;

            // Input is blocked last and stays off until continue_btn or restart_btn turns it back
            // on.
            InputController.GetComponent<GameInputController>().InputDisbaled = true;
        }
    }

    public void setSoundState()
    {
        AudioManager.Instance.soundToggling(soundButton);
    }

    public void setMusicState()
    {
        AudioManager.Instance.musicToggling(musicButton);
    }

    public void continue_btn()
    {
        // Undoes pause_btn by restarting play through enableInput, then unblocking input and
        // resuming audio.
        resetCameraLayers();
        InputController.GetComponent<GameInputController>().InputDisbaled = false;
        AudioManager.Instance.resumeBGSound();
        AudioManager.Instance.resumeFuseSound();
    }

    IEnumerator continueGame()
    {
        yield return new WaitForSeconds(0.5f);
        GameManagerController.Instance.StartGame = true;
    }

    public void quitToHome()
    {
        // Only multiplayer games leave the Photon room, and only when one has been joined.
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            if (PhotonNetwork.inRoom)
                PhotonNetwork.LeaveRoom();
        }

        // Pooled objects are released before the scene changes.
        GameManagerController.Instance.Kanchayspawner.kanchaypool.deAllocateKanchay();
        SceneManager.LoadScene("MainMenu");
    }

    public void restart_btn()
    {
        play_startLevel();
        InputController.GetComponent<GameInputController>().InputDisbaled = false;
    }

    public void unlockNextLevelUsingCoins()
    {
        // This check uses a fixed 25 coins and only opens the yes/No confirmation, taking no
        // coins. With fewer than 25 coins the shortfall panel opens instead.
        if (PlayFabManager.Stats.coins >= 25)
        {
            GameManagerController.Instance.levekunlocked_alert.transform.Find("yes").gameObject.SetActive(true);
            GameManagerController.Instance.levekunlocked_alert.transform.Find("No").gameObject.SetActive(true);
            GameManagerController.Instance.levekunlocked_alert.transform.Find("ok").gameObject.SetActive(false);
            GameManagerController.Instance.levekunlocked_alert.transform.Find("info").GetComponent<Text>().text = "Are you sure you want to unlock next level?";
            GameManagerController.Instance.levekunlocked_alert.SetActive(true);
        }
        else
        {
            // Clearing isSuccess keeps a later OK press from switching to the stages panel.
            isSuccess = false;
            alert_coins_panel.transform.Find("info").gameObject.GetComponent<Text>().text = "You do not have enough coins to unlock next level";
            alert_coins_panel.SetActive(true);
        }
    }

    public void ok_alert_panel()
    {

        // isSuccess is true only after buyNextLevel has unlocked a level; it is cleared here, so
        // the next OK press just closes the alert.
        if (isSuccess)
        {
            isSuccess = false;
            alert_panel.SetActive(false);
            gameover_panel.SetActive(false);
            GameManagerController.Instance.Stages_panel.SetActive(true);
        }
        else
        {
            alert_panel.SetActive(false);
        }
    }

    public void ShowRewardedVedio()
    {
        AdSys.ShowRewardBasedVideo();
    }

    public void close_gameOver()
    {
        GameManagerController.Instance.Kanchayspawner.kanchaypool.deAllocateKanchay();
        Singleton.Instance.LoadScene("MainMenu");
    }

    public void retry_GameOver()
    {
        // Resets tries and score, restarts play through enableInput, then has LevelManger check
        // the current level again.
        GameManagerController.Instance.resetTries();
        GameManagerController.Instance.resetGameScore();
        resetCameraLayers();
        LevelManger.instance.CheckGameLevel();
        AudioManager.Instance.PlaySingleBG(AudioManager.Instance.GamePlaySound, 0.2f);
    }

    public void retry_LevelCompleted()
    {
        GameManagerController.Instance.GetComponent<AudioSource>().Stop();
        play_startLevel();
    }

    public void play_startLevel()
    {
        // firstTimePlay selects the single-player HUD over the multiplayer one; tutorialCompleted
        // and buyNextLevel set it.
        if (PlayFabManager.Stats.firstTimePlay)
        {
            MultiplayerManager.Instance.Hud.SetActive(true);
            MultiplayerManager.Instance.MultiplayerHud.SetActive(false);
        }
        // enableInput runs first, then tries are reset and the level is checked.
        startGame();
        GameManagerController.Instance.resetTries();
        LevelManger.instance.CheckGameLevel();
    }

    public void home_Map()
    {
        Singleton.Instance.LoadScene("MainMenu");
    }

    public void next_levelCompleted()
    {
        GameManagerController.Instance.GetComponent<AudioSource>().Stop();
        AudioManager.Instance.resumeBGSound();

        // The count goes up before the stage is added, so with levelcount 4 the stage for level 5
        // is recorded with zero values and then started.
        LevelManger.instance.levelcount++;

        GameManagerController.Instance.stagesController.AddNewStageJason(LevelManger.instance.levelcount, 0, 0, 0);
        play_startLevel();
    }
    public void gameOver_Close_btn()
    {
        GameManagerController.Instance.SetTries();
    }

    public void startGame()
    {
        resetCameraLayers();
    }

    public void buyNextLevel()
    {
        Debug.Log("Coins: " + PlayFabManager.Stats.coins);

        // Spends Levelprice coins straight from Stats.coins: for example, 120 coins and a
        // Levelprice of 50 leave 70.
        if (PlayFabManager.Stats.coins >= GameManagerController.Instance.Levelprice)
        {
            // 200 stages is the cap; at 200 the panel reports that every level is unlocked and no
            // coins are taken.
            if (PlayFabManager.Stats.level.Stages.Count < 200)
            {
                PlayFabManager.Stats.coins -= GameManagerController.Instance.Levelprice;
                GameManagerController.Instance.stagesController.AddNewStageJason(BuyNextLevel.level, 0, 0, 0);
                GameManagerController.Instance.stagesController.ShowStages();
                GameManagerController.Instance.updateCoins();

                // The alert switches to a single ok button, and isSuccess makes that OK press open
                // the stages panel.
                GameManagerController.Instance.levekunlocked_alert.transform.Find("yes").gameObject.SetActive(false);
                GameManagerController.Instance.levekunlocked_alert.transform.Find("No").gameObject.SetActive(false);
                GameManagerController.Instance.levekunlocked_alert.transform.Find("ok").gameObject.SetActive(true);
                GameManagerController.Instance.levekunlocked_alert.transform.Find("info").GetComponent<Text>().text = "Level Unlocked Successfully!";
                GameManagerController.Instance.levekunlocked_alert.SetActive(true);
                isSuccess = true;

                // firstTimePlay is set before saving, so the stored stats carry it and the next
                // play_startLevel shows the single-player HUD.
                PlayFabManager.Stats.firstTimePlay = true;
                PlayFabManager.SaveToPlayerPref(true);
            }
            else
            {

                alert_coins_panel.transform.Find("info").gameObject.GetComponent<Text>().text = "Congratulation! All Levels Are Unlocked";
                alert_coins_panel.SetActive(true);
            }
        }
        else
        {
            alert_coins_panel.transform.Find("info").gameObject.GetComponent<Text>().text = "You do not have enough coins to unlock next level";
            alert_coins_panel.SetActive(true);
        }
    }

    public void quitToHomeConfirmation(string message)
    {
        // The message goes to the Text on the panel's second child, so the order of children in
        // the hierarchy matters.
        quitConfirmation.transform.GetChild(1).GetComponent<Text>().text = message;
        quitConfirmation.SetActive(true);
    }

    public void GetTries()
    {
            // When checkCoinAvailability fails, no coins are taken and the shortfall panel
            // explains why.
            if (Singleton.Instance.checkCoinAvailability())
            {
                int tempCoins = PlayFabManager.Stats.coins;
                // The cost is PlayCost coins. The label is updated from the local value because
                // it is the same number just stored.
                tempCoins = tempCoins - Singleton.PlayCost;
                PlayFabManager.Stats.coins = tempCoins;
                PlayFabManager.SaveToPlayerPref(true);
                getTries_coins.text = tempCoins.ToString();
                // Once the panel is hidden and tries are restored, startGame raises OnGameStart
                // before OnGameResume is invoked.
                GameManagerController.Instance.getTries_panel.SetActive(false);
                GameManagerController.Instance.resetTries();
                startGame();
                AudioManager.Instance.resumeBGSound();
                EventSys.OnGameResume.Invoke();
            }
            else
            {
                alert_coins_panel.transform.Find("info").gameObject.GetComponent<Text>().text = "You do not have enough coins to continue";
                alert_coins_panel.SetActive(true);

            }
    }

    public void close_getTriesPanel()
    {
        AudioManager.Instance.PlayOnShot(AudioManager.Instance.levelFailedSound);

        // As in pause_btn, an interstitial shows only without the remove-ads purchase, and
        // isShowAd is reset either way.
        if (PlayFabManager.Stats.removeAds == 0)
        {
            AdSys.ShowInterstitial();
        }
        LevelPanelUIEvents.isShowAd = 0;
            // With 200 stages there is no level left to buy, so the option to unlock the next one
            // is hidden.
            if (PlayFabManager.Stats.level.Stages.Count >= 200)
            {
                GameOver_UseCoinsToUnlockNext.SetActive(false);
            }
    }

    public void play_click_sound()
    {
        AudioManager.Instance.PlayOnShot(AudioManager.Instance.clickSound);
    }

    public void play_close_btn_sound()
    {
        AudioManager.Instance.PlayOnShot(AudioManager.Instance.closeSound);
    }

    public void btn_back_levelcompleted()
    {
        GameManagerController.Instance.GetComponent<AudioSource>().Stop();
        AudioManager.Instance.PlayOnShot(AudioManager.Instance.closeSound);
    }

    public void watchRewardedVedio()
    {
        // Shows a banner ad through AdSys.
        AdSys.ShowBannerAd();
    }

    public void likeFBPage()
    {
        Application.OpenURL("https://www.facebook.com/examplegamestudio");
    }

    public void rateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.examplegamestudio.Kanchay");
    }

    public void loadGroundsInventory()
    {
        groundsInventory.loadGrounds();
    }

    /// <summary>
    /// Each buy method passes a product id that the purchase listener in SubscribeToEvents handles
    /// once the purchase succeeds.
    /// </summary>
    public void buy_pack1()
    {
        UnityIAP.BuyProductId("com_100_coins");
    }

    public void buy_pack2()
    {
        UnityIAP.BuyProductId("com_250_coins");
    }

    public void remove_Ads()
    {
        UnityIAP.BuyProductId("com_ads_remove");
    }

    public void RestorePurchase()
    {
        UnityIAP.RestorePurchases();
    }
    public void LeaveRoom()
    {
        LoadScene();
    }
    public void LoadScene()
    {
        // Leaves the Photon room only when connected and inside one, so the scene also loads when
        // offline.
        if (PhotonNetwork.connected)
            if (PhotonNetwork.inRoom)
                PhotonNetwork.LeaveRoom();

        GameManagerController.Instance.Kanchayspawner.kanchaypool.deAllocateKanchay();

        Singleton.Instance.LoadScene("MainMenu");
    }

    public void RetryToConnectMultiplayer()
    {

        // Reconnects only when disconnected; a call while already connected does nothing.
        if (!PhotonNetwork.connected)
        {
            PhotonNetworkController._instance.ConnectToPhoton();
        }

    }

    public void DeclineOk_Click()
    {
        ChatManager.Instance.DeclineOkAction();
    }

}
