/*
 * Drives the main menu. It shows login, profile, coin and audio state in the UI, and runs the
 * fold-out share and settings button fans. It opens panels with DOTween animations and passes
 * button clicks on to shared singletons for scenes, ads, purchases, leaderboards and multiplayer.
 * Listeners registered in SubscribeToEvents and Start update the same coin labels and loader that
 * the click handlers use. Each coin grant here goes through Singleton.UpdateCoins, then
 * updateCoins to redraw, then a PlayerPrefs save. A static instance and a static ad counter
 * outlive the object across menu loads.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using DG.Tweening;
using com.ootii.Messages;

public class LevelPanelUIEvents : BroadcasterAndReciever
{
    [Header("Profile Pic")]
    public Image ProfilePic;
    [Header("Display Name")]
    public Text DisplayName;
    [Header("Clountry Name")]
    public Text CountryName;

    public Text[] coins;

    public Sprite disable_share, enable_share, disable_setting, enable_setting;
    public Button Setting, Share, soundBtn, musicBtn;



    /// <summary>
    /// True while the matching fan is open, so the next click on that button folds it back;
    /// OnEnable resets both.
    /// </summary>
    private bool isSettingClick = false, isshareClick = false;

    public GameObject loader;
    public GameObject popupinvite;
    public GameObject coins_panel;
    public GameObject quitConfirmation;
    public GameObject multiplayer_menu;
    public GameObject mainmenu;
    public GameObject QuickMatchPanel;
    public GameObject AlertBox;
    public GameObject outOfCoins;
    public GameObject[] socialButtons, SettingButtons;
    /// <summary>
    /// Index of the next button to reveal in each fan; the reveal coroutines advance it and set it
    /// back to 0 when they finish.
    /// </summary>
    private int socialcount, settingcount;
    /// <summary>
    /// Seconds between revealing one fan button and the next.
    /// </summary>
    public float speed;
    /// <summary>
    /// Static, so it counts menu starts across scene loads; Start uses it to skip the interstitial
    /// on the first start only.
    /// </summary>
    public static int isShowAd = 0;
    public GameObject Leaderboard;
    public Button LeaderboardButton;
    public RectTransform parentContent;
    public GameObject Kancha, KanchaSelectionPanel;
    public GameObject CompanyInfoPanel;
    public GameObject TalvaZa, BtnFacebook, BtnTwitter, BtnYoutube;
    /// <summary>
    /// Set in Awake so other code can reach the live menu; a later menu object overwrites it.
    /// </summary>
    public static LevelPanelUIEvents instance = null;
    private void Awake()
    {
        instance = this;
        // Keeps the game loop running while the app is unfocused, and gives Photon a background
        // timeout of 15 seconds.
        Application.runInBackground = true;
        PhotonNetwork.BackgroundTimeout = 15;

    }
   
    /// <summary>
    /// Each time the menu is enabled both fans start collapsed with their "enable" icons, and the
    /// click flags are set back to false to match.
    /// </summary>
    private void OnEnable()
    {
        isSettingClick = isshareClick = false;
        Setting.GetComponent<Image>().sprite = enable_setting;
        Share.GetComponent<Image>().sprite = enable_share;
        hideButtons(socialButtons);
        hideButtons(SettingButtons);
    }   
   
    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        // Only a logged-in player gets a leaderboard fetch here; otherwise the fetch waits for the
        // existing-user event below.
        if (OnlineServicesManager.Instance.IsLogin)
        {
            OnlineServices.GetLeaderboard(PlayFabManager.playerdatatype.Scores.ToString());
        }
        // The loader shown during login is hidden on any of the three login outcomes, and a
        // returning player also gets the score leaderboard fetched.
        EventSys.OnLoginFailedEvent.AddListener(() =>
        {
            loader.SetActive(false);
        });
        EventSys.OnNewUserCreatedEvent.AddListener(() =>
        {
            loader.SetActive(false);
        });
        EventSys.OnUserAlreadyExistEvent.AddListener(() =>
        {
            loader.SetActive(false);
            OnlineServices.GetLeaderboard(PlayFabManager.playerdatatype.Scores.ToString());
        });
        // Menu music stops while an interstitial is on screen and restarts at volume 0.2 when it
        // closes.
        EventSys.OnInterstitialOpened.AddListener(() =>
        {
            AudioManager.Instance.stopSingle();
        });
        EventSys.OnInterstitialClosed.AddListener(() =>
        {
            AudioManager.Instance.PlaySingleBG(AudioManager.Instance.MainMenuSound, 0.2f);
        });
        // A finished rewarded video grants 10 coins. The out-of-coins popup closes only if the
        // balance then reaches the play cost, which the multiplayer button asks for.
        EventSys.OnRewardedAdSucessfull.AddListener(() =>
        {
            Singleton.Instance.UpdateCoins(10);
            updateCoins();
            PlayFabManager.SaveToPlayerPref(true);

            if (PlayFabManager.Stats.coins >= Singleton.PlayCost)
            {
                outOfCoins.SetActive(false);
            }
        });
        // The leaderboard button is disabled from the moment a fetch starts until either ready
        // event fires, so it cannot be opened while a fetch is pending.
        EventSys.OnLeaderboardCallEvent.AddListener(() =>
        {
            LeaderboardButton.interactable = false;
        });
        EventSys.OnLeaderboardReadyEvent.AddListener((a, b) =>
        {
            LeaderboardButton.interactable = true;
        });
        EventSys.OnLeaderboardReadyToShow.AddListener(() =>
        {
            LeaderboardButton.interactable = true;
        });

        // Store product ids are matched here. The two coin packs add 100 and 250 coins, and the
        // ad-removal product sets removeAds to 1, which Start checks before showing an
        // interstitial. Any other id is ignored.
        EventSys.OnPurchaseSuccessEvent.AddListener((id) =>
        {
            switch (id)
            {
                case "com_100_coins":
                    Singleton.Instance.UpdateCoins(100);
                    updateCoins();
                    PlayFabManager.SaveToPlayerPref(true);
                    break;
                case "com_250_coins":
                    Singleton.Instance.UpdateCoins(250);
                    updateCoins();
                    PlayFabManager.SaveToPlayerPref(true);
                    break;
                case "com_ads_remove":
                    PlayFabManager.Stats.removeAds = 1;
                    PlayFabManager.SaveToPlayerPref(true);
                    break;
                default:
                    break;
            }
        });
        
    }
    /// <summary>
    /// Show Kancha Selection Panel
    /// </summary>
    public void ShowKanchaSelectionPanel()
    {
        // The inner box is moved to y 604 and the panel alpha is set to 0 before activation, so
        // each show starts from the same pose. The backdrop fades in over 0.5 s, then the box
        // drops to y -29.6 with a bounce.
        Transform mybox = KanchaSelectionPanel.transform.Find("_bg");
        mybox.gameObject.transform.localPosition = new Vector3(0, 604, 0);
        KanchaSelectionPanel.GetComponent<Image>().color = new Color(255,255,255,0);
        KanchaSelectionPanel.SetActive(true);
        KanchaSelectionPanel.GetComponent<Image>().DOFade(1, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
        {
            mybox.gameObject.transform.DOLocalMoveY(-29.6f, 0.5f).SetEase(Ease.OutBounce);
        });
        
    }
    /// <summary>
    /// Reverses the show animation: the box rises back to y 604, then the backdrop fades out, and
    /// only after both tweens end is the panel deactivated by the last callback.
    /// </summary>
    public void HideKanchaSelectionPanel()
    {
        Transform mybox = KanchaSelectionPanel.transform.Find("_bg");
        KanchaSelectionPanel.SetActive(true);
        mybox.gameObject.transform.DOLocalMoveY(604, 0.5f).SetEase(Ease.OutBounce).OnComplete(() =>
        {
            KanchaSelectionPanel.GetComponent<Image>().DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
            {
                KanchaSelectionPanel.SetActive(false);
            });
        });
    }


    protected override void Start()
    {
        base.Start();
        // The cross-promotion panel shows only if its data finished loading before this menu
        // started.
        if (CrossPromotion.Instance.IsDataLoaded)
        {
            CrossPromotion.Instance.ShowCrossPromotionalPanel(1);
        }
            // Whether the Facebook login succeeds or fails, the Kancha selection panel is shown on
            // the first such result on this device; the stored PlayerPrefs key stops it from
            // showing again.
            UnitySingletonPersistent<EventManager>.Instance.OnFbLoginSuccess.AddListener(() =>
          {
              if (!PlayerPrefs.HasKey("KanchaSelectionPanel_Showed"))
              {
                  PlayerPrefs.SetString("KanchaSelectionPanel_Showed", "done");
                  ShowKanchaSelectionPanel();
              }
          });

            UnitySingletonPersistent<EventManager>.Instance.OnFbLoginFailed.AddListener(() =>
            {
                if (!PlayerPrefs.HasKey("KanchaSelectionPanel_Showed"))
                {
                    PlayerPrefs.SetString("KanchaSelectionPanel_Showed", "done");
                    ShowKanchaSelectionPanel();
                }
            });
        // Spins Kancha without end: the loop type is incremental, so each 0.5 s loop adds another
        // -30 degrees on Z instead of snapping back.
        Kancha.transform.DOLocalRotate(new Vector3(0, 0, -30), 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Incremental);
        // An existing Facebook session fetches name and picture at once; the results arrive
        // through the two listeners below, which overwrite the header texts and picture.
        if (FB.IsLoggedIn)
        {
            MultiplayerLoginSystem.Instance.GetProfile();
            MultiplayerLoginSystem.Instance.GetProfilePicture();
        }
        UnitySingletonPersistent<EventManager>.Instance.OnUpdatePlayerInfo.AddListener((name,country) =>
        {
            DisplayName.text = name;
            CountryName.text = country;
        });
        UnitySingletonPersistent<EventManager>.Instance.OnUpdateProfilePic.AddListener((profilepic) =>
        {
            ProfilePic.sprite = profilepic;
        });
        if (Singleton.isMusicOn)
        {
            soundBtn.GetComponent<Image>().sprite = AudioManager.Instance.soundBtnEnabledImage;
        }
        else
        {
            soundBtn.GetComponent<Image>().sprite = AudioManager.Instance.soundBtnDisabledImage;
        }
        if (Singleton.isSoundOn)
        {
            musicBtn.GetComponent<Image>().sprite = AudioManager.Instance.musicBtnEnabledImage;
        }
        else
        {
            musicBtn.GetComponent<Image>().sprite = AudioManager.Instance.musicBtnDisabledImage;
        }


        AudioManager.Instance.PlaySingleBG(AudioManager.Instance.MainMenuSound, 0.2f);
        // Worked case: the first Start in an app run raises the static counter from 0 to 1 and
        // shows no ad. The second raises it to 2, which sets it back to 1 and shows an
        // interstitial unless ads were removed. Every later Start repeats that step, so each menu
        // start after the first can show an ad.
        isShowAd += 1;

       
        if (isShowAd == 2)
        {
            isShowAd = 1;
            if (PlayFabManager.Stats.removeAds == 0)
                AdSys.ShowInterstitial();
        }
    }

    public void play_click_sound()
    {

        AudioManager.Instance.PlayOnShot(AudioManager.Instance.clickSound, 1f);
    }

    public void close_click_sound()
    {
        AudioManager.Instance.PlaySingleBG(AudioManager.Instance.MainMenuSound, 0.2f);
    }


    public void setSound()
    {
        AudioManager.Instance.soundToggling(soundBtn);
    }

    public void setMusic()
    {
        AudioManager.Instance.musicToggling(musicBtn);
    }

    public void Level_Menu_Play()
    {
        Singleton.Instance.Type = Singleton.GameType.SinglePlayer;
        Singleton.Instance.LoadScene("GameScene");
    }

    public void quitApplication()
    {
        Application.Quit();
    }

    /// <summary>
    /// Toggles the share fan: the first click reveals the social buttons one by one and swaps the
    /// icon, and the next click hides them all at once and restores the icon; settingButton does
    /// the same for the settings fan.
    /// </summary>
    public void shareButton()
    {
        if (!isshareClick)
        {
            animateSocial();
            Share.GetComponent<Image>().sprite = disable_share;
            isshareClick = true;
        }
        else
        {
            hideButtons(socialButtons);
            Share.GetComponent<Image>().sprite = enable_share;
            isshareClick = false;
        }

    }

    public void settingButton()
    {
        if (!isSettingClick)
        {
            animateSetting();
            Setting.GetComponent<Image>().sprite = disable_setting;
            isSettingClick = true;
        }
        else
        {
            hideButtons(SettingButtons);
            Setting.GetComponent<Image>().sprite = enable_setting;
            isSettingClick = false;
        }
    }

    public void setSoundState()
    {
        AudioManager.Instance.soundToggling(soundBtn);
    }

    public void setMusicState()
    {
        AudioManager.Instance.musicToggling(musicBtn);
    }

    /// <summary>
    /// Coroutines are started by name, so these strings must match the coroutine method names
    /// exactly.
    /// </summary>
    void animateSocial()
    {
        StartCoroutine("animateSocialButtons");
    }
    void animateSetting()
    {
        StartCoroutine("animateSettingButtons");
    }

    /// <summary>
    /// Reveals one button every speed seconds. The settings button stays non-interactable until the
    /// last wait ends, so the fan cannot be folded mid-reveal. The counter is then reset for the
    /// next opening. Example: three buttons with speed 0.1 lock the button for about 0.3 s.
    /// </summary>
    IEnumerator animateSettingButtons()
    {
        while (settingcount < SettingButtons.Length)
        {
            SettingButtons[settingcount].SetActive(true);
            settingcount++;
            Setting.interactable = false;
            yield return new WaitForSeconds(speed);
        }

        Setting.interactable = true;
        settingcount = 0;
    }

    /// <summary>
    /// Same reveal for the social fan, locking the share button instead.
    /// </summary>
    IEnumerator animateSocialButtons()
    {
        while (socialcount < socialButtons.Length)
        {
            socialButtons[socialcount].SetActive(true);
            socialcount++;
            Share.interactable = false;
            yield return new WaitForSeconds(speed);
        }

        Share.interactable = true;
        socialcount = 0;
    }

    void hideButtons(GameObject[] buttons)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].SetActive(false);
        }
    }

    public void rateUs()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.marblesgame");
    }

    public void watchRewardedVedio()
    {
        AdSys.ShowRewardBasedVideo();
    }
    /// <summary>
    /// Writes the stored balance into every coin label, so all coin displays in the menu show the
    /// same number.
    /// </summary>
    public void updateCoins()
    {
        foreach (Text txt in coins) {
            txt.text = PlayFabManager.Stats.coins.ToString();
        }
    }

    IEnumerator LoadScene()
    {
        yield return new WaitForSeconds(2);
        PlayFabManager.Stats.firstTimePlay = true;
        Singleton.Instance.LoadScene("GameScene");
    }

    public void no_timer_popup()
    {
        QuickMatchPanel.SetActive(false);
    }

    /// <summary>
    /// The alert box needs a child named info holding a Text; the message is written there before
    /// the box is shown.
    /// </summary>
    public void showAlertBox(string message)
    {

        AlertBox.transform.Find("info").GetComponent<Text>().text = message;
        AlertBox.SetActive(true);
    }

    public void moreGames()
    {
        Application.OpenURL("https://play.google.com/store/apps/dev?id=0000000000000000000");
    }

    public void talvaza()
    {
        Application.OpenURL("http://studio.example");
    }

    /// <summary>
    /// A purchase completes through OnPurchaseSuccessEvent in SubscribeToEvents, which grants the
    /// reward matching this product id.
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

    public void LaodScene()
    {
        Singleton.Instance.LoadScene("GameScene");
    }
    /// <summary>
    /// With enough coins the player goes to game selection in multiplayer mode; otherwise the
    /// out-of-coins popup opens, and a finished rewarded video can close it again.
    /// </summary>
    public void MultiplayerButtonEvent()
    {
        if (Singleton.Instance.checkCoinAvailability())
        {
            Singleton.Instance.Type = Singleton.GameType.Multiplayer;
            Singleton.Instance.LoadScene("GameSelection");

        }
        else
        {
            outOfCoins.SetActive(true);
        }
    }
    public void ShowLeaderboard()
    {
        Leaderboard.SetActive(true);
        // Resets the list content to the same fixed offset each time the leaderboard opens, rather
        // than keeping where it was left.
        parentContent.localPosition = new Vector3(0, -49.55722f ,0);
    }
    public void AcceptInvite()
    {
        ChatManager.Instance.InviteAccepted();

    }
    public void DeclineInvite()
    {
        ChatManager.Instance.DeclineInvitation();

    }
    public void DeclineOk_Click()
    {
        ChatManager.Instance.DeclineOkAction();
    }
    public void ConnectMultiplayer()
    {
        PhotonNetworkController._instance.ConnectToPhoton();
    }

    /// <summary>
    /// Every element is put in its start pose first, so repeated clicks replay the same animation.
    /// The large element shrinks from 1.953 to 1.55 over 0.5 s. Then the Twitter button scales to
    /// 1, and the Facebook and YouTube buttons slide from x -9 out to x -121 and x 124.
    /// </summary>
    public void BtnInfo_Click()
    {
        CompanyInfoPanel.SetActive(true);

        BtnTwitter.transform.localScale = new Vector3(1.177225f, 1.177225f, 1.177225f);

        BtnFacebook.transform.localPosition = new Vector3(-9f, -156f, 0f);
        BtnYoutube.transform.localPosition = new Vector3(-9f, -156f, 0f);

        TalvaZa.transform.localScale = new Vector3(1.953f, 1.953f, 1.953f);
        TalvaZa.transform.DOScale(1.55f, .5f).SetEase(Ease.InSine).OnComplete(() =>
        {
            BtnTwitter.transform.DOScale(1, .3f).SetEase(Ease.InSine);
            BtnFacebook.transform.DOLocalMove(new Vector3(-121f, -156f, 0f), .5f).SetEase(Ease.InSine);
            BtnYoutube.transform.DOLocalMove(new Vector3(124f, -156f, 0f), .5f).SetEase(Ease.InSine);
        });

    }
}
