/*
 * Runs a marble-striking game's single-player and multiplayer rounds, driven by listeners on the
 * shared EventSys events. SubscribeToEvents wires swipes, hits, misses, pots, power-up changes and
 * level start or completion to effects, sounds, the tutorial hand and the saved stats. The
 * playertries, ScoreCount, IsBallRolling and StartGame fields carry state between those handlers
 * and the public methods that other scripts call. CheckLevelCompleted and CalculateTries close a
 * level: the first raises OnLevelCompleted or OnMatchFinish, and the second raises OnGameOver.
 * Power-up health is worn down per hit, saved to player prefs and shown on a HUD slider.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

/// <summary>
/// A single instance reached through the base singleton; Start and SubscribeToEvents extend the
/// base versions and call them first.
/// </summary>
public class GameManagerController : BroadcasterAndRecieverSingleton<GameManagerController>
{
    /// <summary>
    /// Maps a striker or power-up name to its swipe-trail texture; filled in Start and read by
    /// ChangeTrailRenderer.
    /// </summary>
    private Dictionary<string, Texture> _swipeRendereList;

    /// <summary>
    /// Balls left on the board; CheckLevelCompleted treats zero or less as the end of a level or
    /// match.
    /// </summary>
    public int Ballcount;

    public CameraShakingEffect CameraShake;
    public Text CoinLevelCompleted;
    public List<Transform> Colliders;
    public int CummulativeScore;
    public HoleSpawner Holespawner;
    public GameInputController InputController;
    /// <summary>
    /// Cleared 1.3 s after a ball stops, through WaitandSetIsBallRolling, and at level start.
    /// </summary>
    public bool IsBallRolling = false;
    public Material[] Kanchamaterials;
    public kanchaySpawner Kanchayspawner;
    public int Levelprice;
    public int MovingKanchaCount;
    /// <summary>
    /// Try icons; CalculateTries addresses indices 0 to 2, so at least three are needed.
    /// </summary>
    public GameObject[] Playertries;
    /// <summary>
    /// Tries left in the current level, 3 at start. It also sets the star count in getStars and
    /// decides the celebration path in CheckLevelCompleted.
    /// </summary>
    public int playertries = 3;
    [Header("Power Up Slider ")]
    public Slider PowerupHudSlider;
    public PropSpawner PropSpawner;
    public Text ScoreCounter;
    public ScrollRect Scrollview;
    public Stages stagesController;
    public bool StartGame = false;
    [Header("Line Renderer Textures")]
    public Texture[] SwipeLineRendererTextures;
    public GameObject Swipetrail;
    public GameObject TutorialCompleted;
    public UiEvents Uievent;
    public bool UserTurnHit;

    public GameObject KanchaSelectionPanel;
    public PhysicMaterial Dry;
    public PhysicMaterial Wet;
    public PhysicMaterial Sandy;

    public GameObject MagicPoofEffect;
    public GameObject BouncyPoofEffect;
    public GameObject BlobPoofEffect;

    /// <summary>
    /// Hits a power-up lasts; minushealth turns each into a per-hit health step.
    /// </summary>
    public int MetalHits;
    public int BomberRangHits;
    public int JumpyHits;
    public int SpeedyHits;
    public int MagicHits;
    public int BouncyHits;

    public bool IsPauseShop;
    public bool ShowPowerUpTutorial;// True if we need to show power-up tutorial at starting level

    public Text[] coins;

    public Text Score;
    [HideInInspector]
    public int ScoreCount;

    public GameObject Damage;

    public GameObject foul;

    public TutorController tutorcontroller;

    public GameObject Startlevel_Panel;
    public Text StartLevelPanelCoinsInfo;
    public Text StartLevelPanelpointsInfo;

    public GameObject playground_popup;

    public GameObject Stages_panel;

    public GameObject coins_panel;

    public GameObject levekunlocked_alert;

    public Text tutorial;

    private bool isInfoShowing = false;

    private Coroutine info_routine;

    public GameObject getTries_panel;

    public GameObject levelcompleted_panel;
    public GameObject[] stars;

    public GameObject bombFlash;

    public GameObject pow_effect;

    /// <summary>
    /// Shown one after another, 0.2 s apart, by scoreUpRoutine.
    /// </summary>
    public GameObject[] score_up;

    public GameObject radar_effect;

    public GameObject strikeEffect;

    public GameObject dholEffect;

    public GameObject magic_effect_hit;
    [HideInInspector]
    public GameObject CurrentHole;
    [HideInInspector]
    public int currentHoleIndex;

    public ScoreCountEffect scoreCountEffect;

    public GameObject BtnPlayNext;

    public BonusSpawner spawnbonus;

    /// <summary>
    /// Bonus prefabs chosen by index; the methods below use indices 0 to 5, so at least six entries
    /// are needed.
    /// </summary>
    public GameObject[] bonuses;
    public int bonusCount;

    /// <summary>
    /// Progress and length of the current swipe-trail animation, kept as fields and reset to zero
    /// when it ends.
    /// </summary>
    private float counter;
    private float dist;
    /// <summary>
    /// Hole textures per ground type, indexed 0 to 4 by changeHoleMaterial.
    /// </summary>
    public Texture[] holesMaterials;
    public GameObject hand;

    protected override void Start()
    {
        try
        {
            base.Start(); // Starting

            // Any exception in this block, such as fewer than seven trail textures, is logged by
            // the catch, and every step after it is skipped.
            this._swipeRendereList = new Dictionary<string, Texture>();
            // A saved hero value of 0 means no striker has been set up yet, so the default striker
            // is given full health and selected.
            if (PlayFabManager.Stats.hero == 0)
            {
                PlayFabManager.Stats.hero = 1;
                PlayFabManager.Stats.hero_health = 100;
                GameContants.selectedStrikerKancha = "defaultkancha";
            }

            // The same first-run default for the ground, which falls back to dry soil.
            if (PlayFabManager.Stats.dry == 0)
            {
                PlayFabManager.Stats.dry = 1;
                GameContants.selectedGround = "DrySoil";
            }

            // Only Android (30 fps) and macOS (60 fps) get a fixed frame rate with vsync off;
            // every other platform keeps Unity's defaults.
            if (Application.platform == RuntimePlatform.Android)
            {
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 30;
            }
            else if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                QualitySettings.vSyncCount = 0;
                Application.targetFrameRate = 60;
            }

            // Dictionary.Add throws on a duplicate key, so each name may appear once; the array
            // order must match these seven names.
            this._swipeRendereList.Add("jumping", this.SwipeLineRendererTextures[0]);
            this._swipeRendereList.Add("bouncy", this.SwipeLineRendererTextures[1]);
            this._swipeRendereList.Add("metal", this.SwipeLineRendererTextures[2]);
            this._swipeRendereList.Add("speedy", this.SwipeLineRendererTextures[3]);
            this._swipeRendereList.Add("bomberrang", this.SwipeLineRendererTextures[4]);
            this._swipeRendereList.Add("magic", this.SwipeLineRendererTextures[5]);
            this._swipeRendereList.Add("defaultkancha", this.SwipeLineRendererTextures[6]);


            // Gives a first run the Auto selection mode, which the event handlers compare against.
            if (!PlayerPrefs.HasKey("KanchaSelection"))
            {
                PlayerPrefs.SetString("KanchaSelection", UIKanchaSelection.SelectionType.Auto.ToString());
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep; //keep screen on forever
            SetTries();
            this.StartGame = true; // Always true at starting
            ChangeTrailRenderer("defaultkancha");
            // The stage list is shown only outside multiplayer.
            if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
            {
                Stages_panel.SetActive(false);
            }
            else
            {
                Stages_panel.SetActive(true);
            }
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    protected override void SubscribeToEvents()
    {
        base.SubscribeToEvents();
        // Each listener below runs every time its event is raised.
        EventSys.OnResetGameEffect.AddListener(() =>
        {
            PlayerSelectionEffect(false);
        });

        EventSys.OnTargetKanchaSelected.AddListener(gameobject =>
        {
            PlayerSelectionEffect(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.kanchaSelectionSound);
            // The hint depends on the saved selection mode: Auto means the target was picked for
            // the player.
            if (PlayerPrefs.GetString("KanchaSelection") == UIKanchaSelection.SelectionType.Auto.ToString())
            {
                Tutor("Target Kancha/Marble Selected By CPU. Now Hit The Target Kancha/Marble.");
            }
            else
            {
                Tutor("You should only hit the Target Kancha/Marble with your Striker Kancha/Marble. \n Pot only Striker Kancha/Marble into the hole.");
            }
            // Points the tutorial hand from the striker to the chosen target; HandSwipe does
            // nothing once the tutorial is finished.
            HandSwipe(gameobject.transform.position);
        });

        EventSys.OnSwipe.AddListener(() =>
        {
            PlayerSelectionEffect(false);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.swipeSound);

            // firstTimePlay stays false until the tutorial level is completed, so this branch runs
            // only during the tutorial.
            if (!PlayFabManager.Stats.firstTimePlay)
            {
                hideHandAnim();
                tutorcontroller.deleteSelected(); // remove selected from first target when user slided the ball first time 
                SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.swipeSound);
            }
            // Lets every side wall count a hit again on the new shot.
            ResetSideWallCount();
        });

        EventSys.OnBallHitByTarget.AddListener(data =>
        {
            this.OnKanchaStops();
            PlayerSelectionEffect(true);

            // After the target is hit, the hand points to the "_hole" child of the current hole as
            // the next aim.
            Transform t = CurrentHole.transform.Find("_hole");
            HandSwipe(t.position);
        });

        EventSys.OnBallMissed.AddListener(() =>
        {
            // A miss plays the damage effect, starts the 1.3 s roll reset, turns the hole ring off
            // and hides the radar.
            this.LooseTryEffect();
            this.OnKanchaStops();
            this.holePotEffect(CurrentHole, false);
            PlayerSelectionEffect(false);

            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.missSound);

            if (PlayerPrefs.GetString("KanchaSelection") == UIKanchaSelection.SelectionType.Manual.ToString())
            {
                Tutor("You Failed. Now select and hit Target Kancha/Marble with Striker Kancha/Marble.");
            }
            else
            {
                Tutor("You Failed.");
            }
        });

        EventSys.OnBallPot.AddListener(data =>
        {
            this.OnKanchaStops();
            holePotEffect(CurrentHole, false);
        });

        // A selected power-up changes the trail texture and shows its health on the slider.
        EventSys.OnPowerUpSeleted.AddListener(Name =>
        {
            this.ChangeTrailRenderer(Name);
            this.ShowPowerUpHealth(true, Name);
            selectPowerUpSound();
        });

        EventSys.OnPowerUpEnd.AddListener(() =>
        {
            // The poof is placed at child 1 of the first player marble, so that list must not be
            // empty.
            powerup_poof_effect(GameContants.selectedStrikerKancha, Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).transform.position);
            selectPowerUpSound();
            this.PowerupHudSlider.gameObject.SetActive(false);
            this.ChangeTrailRenderer("defaultkancha");
        });

        EventSys.OnLevelCompleted.AddListener(() =>
        {
            GetComponent<AudioSource>().Play();
            this.StartGame = false;
            PlayerSelectionEffect(false);
            // The level label is written before the panel is shown.
            levelcompleted_panel.transform.Find("_level_count").GetComponent<Text>().text = "Level " + LevelManger.instance.levelcount;
            levelcompleted_panel.SetActive(true); // set level completed panel active
            levelCompletedSound();

            Uievent.setCameraLayer();
            // OnCompleteLevel(0, false) sets StartGame to false again.
            this.OnCompleteLevel(0, false);
            // The number of tries left decides the stars and coins awarded.
            StartCoroutine(getStars(playertries));
            // The score is read before the labels are set to "0", then counted back up from zero
            // to this value.
            int score = ScoreCount;
            this.ScoreCounter.text = "0";
            this.Score.text = "0";
            this.scoreCountEffect.startCountScore(this.ScoreCounter, score);
            // Stores the score only if it beats the level's best.
            SaveLevelBaseScore(LevelManger.instance.levelcount, score);

            // The stage record is updated before the cumulative total is read below, so that total
            // includes this level.
            this.stagesController.UpdateExistingStage(LevelManger.instance.levelcount, score, 0, playertries);
            LevelManger.instance.hideAllObjects();
            this.unlockNextLevel();
            // The leaderboard's total is the sum of the best scores of every level.
            PlayFabManager.Stats.score = this.stagesController.CummulativeScore();
            OnlineServices.UpdatePlayerStat(PlayFabManager.playerdatatype.Scores.ToString(), PlayFabManager.Stats.score);

        });

        // Puts per-shot and per-level state back to its start values for a new level.
        EventSys.OnLevelStart.AddListener(() =>
        {
            this.PowerupHudSlider.gameObject.SetActive(false);
            this.IsBallRolling = false;
            this.UserTurnHit = false;
            this.bonusCount = 0;
            this.StartGame = true;
            PlayerSelectionEffect(false);
            SingletoneBehaviour<AudioManager>.Instance.PlaySingleBG(SingletoneBehaviour<AudioManager>.Instance.GamePlaySound, 0.2f);
            PlayerTriesEmpty(true);

            // During the tutorial the hand taps the first enemy marble; afterwards it is hidden.
            if (!PlayFabManager.Stats.firstTimePlay)
            {
                playclickAnim(Kanchayspawner.kanchaypool.enemyKanchay[0].transform.GetChild(1).position);
            }
            else
            {
                hand.SetActive(false);
            }
        });

        EventSys.OnGameOver.AddListener(() =>
        {
            holePotEffect(this.CurrentHole, false);
        });

        EventSys.OnStartRematch.AddListener(() =>
        {
            ScoreCount = 0;
        });
    }

    /// <summary>
    /// An unknown name leaves the texture unchanged. The sharedMaterial is edited, so every
    /// renderer using that material shows the new texture.
    /// </summary>
    public void ChangeTrailRenderer(string Name)
    {
        Texture temp = null;
        if (this._swipeRendereList.TryGetValue(Name, out temp))
            this.Swipetrail.GetComponent<Renderer>().sharedMaterial.mainTexture = temp;
    }

    /// <summary>
    /// Ends the player's turn and clears IsBallRolling after a delay; the event handlers for a
    /// stop, a miss and a pot call it.
    /// </summary>
    private void OnKanchaStops()
    {
        this.UserTurnHit = false;
        StartCoroutine(this.WaitandSetIsBallRolling());
    }

    /// <summary>
    /// Until the 1.3 s pass, IsBallRolling keeps its current value.
    /// </summary>
    public IEnumerator WaitandSetIsBallRolling()
    {
        yield return new WaitForSeconds(1.3f);

        this.IsBallRolling = false; // Set it false to enable swipe of the ball
    }

    private void updateServerStrikerData()
    {
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so any index from 0 to Length−1 can be
    /// picked; an empty array throws.
    /// </summary>
    public void ChangeKanchaMaterial(GameObject kancha)
    {
        kancha.transform.Find("inner").gameObject.GetComponent<Renderer>().sharedMaterial =
            Kanchamaterials[UnityEngine.Random.Range(0, Kanchamaterials.Length)];
    }

    // Set Tried Icons Enabled
    public void resetTries()
    {
        this.playertries = 3;
        foreach (var tryIcon in this.Playertries)
        {
            tryIcon.SetActive(true);
        }
    }

    /// <summary>
    /// Returns the holes, marbles and props to their pools, then asks the runtime for a full
    /// garbage collection.
    /// </summary>
    public void deleteResources()
    {
        this.Holespawner.hole_pool.deAllocateHoles();
        this.Kanchayspawner.kanchaypool.deAllocateKanchay();
        this.PropSpawner.proppool.deAllocateProps();
        GC.Collect();
    }

    public void SetScrollViewPos()
    {
        StartCoroutine(this.SetPosScrollviewToLast());
    }

    /// <summary>
    /// The position is applied 0.01 s after SetScrollViewPos is called. A normalized y of 0.0001 is
    /// just above the bottom end of the ScrollRect.
    /// </summary>
    private IEnumerator SetPosScrollviewToLast()
    {
        yield return new WaitForSeconds(0.01f);
        this.Scrollview.normalizedPosition = new Vector2(0, 0.0001f);
    }

    /// <summary>
    /// Only the six power-up names set powername; any other name, including "defaultkancha", leaves
    /// the slider as it is.
    /// </summary>
    private void ShowPowerUpHealth(bool Toggle, string name)
    {
        string powername = null;
        float health = 0;
        if (name == "bomberrang")
        {
            powername = "Bomerang";
            health = PlayFabManager.Stats.boomerang_health;
        }
        else if (name == "metal")
        {
            powername = "Metal";
            health = PlayFabManager.Stats.metal_health;
        }
        else if (name == "bouncy")
        {
            powername = "Bouncy";
            health = PlayFabManager.Stats.bouncy_health;
        }
        else if (name == "jumping")
        {
            powername = "Jumpy";
            health = PlayFabManager.Stats.jumpy_health;

        }
        else if (name == "speedy")
        {
            powername = "Speedy";
            health = PlayFabManager.Stats.speedy_health;

        }
        else if (name == "magic")
        {
            powername = "Magic";
            health = PlayFabManager.Stats.magic_health;

        }

        if (powername != null)
        {
            this.PowerupHudSlider.transform.Find("Name").GetComponent<Text>().text = powername;
            this.PowerupHudSlider.gameObject.SetActive(Toggle);
            this.PowerupHudSlider.value = health;
        }
    }

    /// <summary>
    /// Each case passes its stat field by ref, so the subtraction is written straight back into the
    /// stats. For example, SpeedyHits = 5 gives steps of 20, so five calls take 100 to 0. An
    /// unknown name changes nothing.
    /// </summary>
    public void CalculateHealth(string powerupName)
    {
        switch (powerupName)
        {
            case "bomberrang":
                UpdatePowerUpHealth("bomberrang", ref PlayFabManager.Stats.boomerang_health, BomberRangHits);
                break;
            case "metal":
                UpdatePowerUpHealth("metal", ref PlayFabManager.Stats.metal_health, MetalHits);
                break;
            case "jumping":
                UpdatePowerUpHealth("jumping", ref PlayFabManager.Stats.jumpy_health, JumpyHits);
                break;
            case "speedy":
                UpdatePowerUpHealth("speedy", ref PlayFabManager.Stats.speedy_health, SpeedyHits);
                break;
            case "bouncy":
                UpdatePowerUpHealth("bouncy", ref PlayFabManager.Stats.bouncy_health, BouncyHits);
                break;
            case "magic":
                UpdatePowerUpHealth("magic", ref PlayFabManager.Stats.magic_health, MagicHits);
                break;
        }
    }

    /// <summary>
    /// Order: subtract a step, refresh the slider, then save the stats to player prefs.
    /// </summary>
    private void UpdatePowerUpHealth(string Name, ref float powerUpHealth, int hitTries)
    {
        minushealth(ref powerUpHealth, hitTries);
        Debug.Log(powerUpHealth);
        ShowPowerUpHealth(true, Name);
        PlayFabManager.SaveToPlayerPref(true);
        updateServerStrikerData();
    }

    /// <summary>
    /// Takes one wear step off a power-up's health. The step is rounded up: 3 hits give 34, so
    /// health goes 100, 66, 32, and the last hit, less than a full step, takes it to 0. A hit
    /// count of 0 makes the step endless, so the first hit takes it to 0.
    /// </summary>
    private void minushealth(ref float powerupHealth, int noOfHits)
    {
        float subHealth = Mathf.Ceil(100f / noOfHits);
        // A full step is taken off while one remains; what is left below a step goes at once, so
        // health never goes below zero here.
        if (powerupHealth >= subHealth)
        {
            powerupHealth -= subHealth;
        }
        else
        {
            powerupHealth = 0;
        }
    }

    /// <summary>
    /// Raising OnPowerUpEnd at zero health or below makes the listeners play a poof, hide the
    /// slider and restore the default trail; other names do nothing.
    /// </summary>
    public void CheckPowerUpHealthEmpty(string name)
    {
        float health = 0;

        if (name == "bomberrang")
        {
            health = PlayFabManager.Stats.boomerang_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
        else if (name == "metal")
        {
            health = PlayFabManager.Stats.metal_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
        else if (name == "jumping")
        {
            health = PlayFabManager.Stats.jumpy_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
        else if (name == "bouncy")
        {
            health = PlayFabManager.Stats.bouncy_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
        else if (name == "speedy")
        {
            health = PlayFabManager.Stats.speedy_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
        else if (name == "magic")
        {
            health = PlayFabManager.Stats.magic_health;
            if (health <= 0)
                EventSys.OnPowerUpEnd.Invoke();
        }
    }

    /// <summary>
    /// Metal, speedy and magic share the magic poof; jumping and bouncy share the bouncy poof;
    /// bomberrang uses the blob. Each is placed at pos's x and z at a local height of 2.
    /// </summary>
    public void powerup_poof_effect(string name, Vector3 pos)
    {
        if (name == "bomberrang")
        {
            BlobPoofEffect.SetActive(true);
            BlobPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
        else if (name == "metal")
        {
            MagicPoofEffect.SetActive(true);
            MagicPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
        else if (name == "jumping")
        {
            BouncyPoofEffect.SetActive(true);
            BouncyPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
        else if (name == "bouncy")
        {
            BouncyPoofEffect.SetActive(true);
            BouncyPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
        else if (name == "speedy")
        {
            MagicPoofEffect.SetActive(true);
            MagicPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
        else if (name == "magic")
        {
            MagicPoofEffect.SetActive(true);
            MagicPoofEffect.transform.localPosition = new Vector3(pos.x, 2, pos.z);
        }
    }

    /// <summary>
    /// Writes the same coin total to every coin label.
    /// </summary>
    public void updateCoins()
    {
        foreach (var item in coins)
        {
            item.text = PlayFabManager.Stats.coins.ToString();
        }

    }

    public void Tutor(string message)
    {
        this.tutorial.text = message;
    }

    public void levelCompletedSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.levelcompletedSound);
    }

    public void selectPowerUpSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.kanchaSelectionSound);
    }

    public void playGameoverSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.levelFailedSound);
    }

    public void playPlayerKanchaMissSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.missSound);
    }

    /// <summary>
    /// Stops the current background track before the danger track starts.
    /// </summary>
    public void playDangerSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.stopSingle();
        SingletoneBehaviour<AudioManager>.Instance.PlaySingleBG(SingletoneBehaviour<AudioManager>.Instance.DangerSound, 0.2f);
    }

    public void playBombSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.bombSound);
    }

    public void playDholSound()
    {
        SingletoneBehaviour<AudioManager>.Instance.playDholSound(SingletoneBehaviour<AudioManager>.Instance.dholSound, false);
    }

    public void playbombFlash()
    {
        bombFlash.SetActive(true);
    }

    public void PlayPowEffect(Vector3 pos)
    {
        pow_effect.SetActive(true);
        pow_effect.transform.localPosition = pos;
    }

    /// <summary>
    /// Shows or hides the radar at the first player marble; the list must not be empty.
    /// </summary>
    private void PlayerSelectionEffect(bool isActive)
    {
        Vector3 pos = Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).transform.position;
        radar_effect.SetActive(isActive);
        radar_effect.transform.position = pos;
    }

    public void magic_hit(Vector3 pos)
    {
        magic_effect_hit.SetActive(true);
        magic_effect_hit.transform.position = new Vector3(pos.x, 1, pos.z);
    }

    public void strikeEffectKancha(Vector3 pos)
    {
        strikeEffect.SetActive(true);
        strikeEffect.transform.position = pos;
    }

    /// <summary>
    /// Started by name, so the coroutine can also be stopped by that name.
    /// </summary>
    public void scoreUpEffect()
    {
        StartCoroutine("scoreUpRoutine");
    }

    /// <summary>
    /// With three effects, the last one appears 0.4 s after the first.
    /// </summary>
    private IEnumerator scoreUpRoutine()
    {
        foreach (var effect in score_up)
        {
            effect.SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            yield return new WaitForSeconds(.2f);
        }
    }

    /// <summary>
    /// Turns the named ring child of the given hole on or off; if the child is missing, Find
    /// returns null and this throws.
    /// </summary>
    public void holePotEffect(GameObject effect, bool isActive)
    {
        GameObject child = effect.transform.Find("CFX4 Magical Ring").gameObject;
        child.SetActive(isActive);
    }

    /// <summary>
    /// Multiplayer shows the new total, for example 10 + 5 shows "15"; single player passes only
    /// the 5 gained to the count effect.
    /// </summary>
    public void GameScoring(int score)
    {
        ScoreCount += score;
        if (Singleton.Instance.Type == Singleton.GameType.Multiplayer)
        {
            UnitySingleton<MultiplayerManager>.Instance.ShowPointsP1.text = ScoreCount.ToString();
        }
        else
        {
            scoreCountEffect.startCountScore(this.Score, score);
        }

        scoreUpEffect();
    }

    /// <summary>
    /// Resets only the count; the icons are left as they are.
    /// </summary>
    public void SetTries()
    {
        this.playertries = 3;
    }

    /// <summary>
    /// Tries are only counted in single player and only after the first-time tutorial flag is set. Each
    /// call takes one try, from 3 to 2 to 1. When a call arrives at 1 try, the game is over.
    /// </summary>
    public void CalculateTries()
    {
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer && PlayFabManager.Stats.firstTimePlay)
        {
            if (this.playertries > 1)
            {
                this.playertries--;

                if (this.playertries == 1)
                {
                    this.Playertries[0].SetActive(true);
                    this.Playertries[1].SetActive(false);
                    this.Playertries[2].SetActive(false);
                    playDangerSound();
                }
                else if (this.playertries == 2)
                {
                    this.Playertries[0].SetActive(true);
                    this.Playertries[1].SetActive(true);
                    this.Playertries[2].SetActive(false);
                }
                else if (this.playertries == 3)
                {
                    this.Playertries[0].SetActive(true);
                    this.Playertries[1].SetActive(true);
                    this.Playertries[2].SetActive(true);
                }
            }
            else
            {
                // The event goes out first, so its listener turns the hole ring off before the
                // tries panel and game-over sound.
                EventSys.OnGameOver.Invoke();
                Uievent.setCameraLayer();
                // Set to 0 so the count reads as empty once the game is over.
                this.playertries = 0;
                PlayerTriesEmpty(false);
                this.getTries_panel.SetActive(true);
                playGameoverSound();
                SingletoneBehaviour<AudioManager>.Instance.stopSingle();
                SingletoneBehaviour<AudioManager>.Instance.stopExtraSFx(SingletoneBehaviour<AudioManager>.Instance.soundSource2);
                this.StartGame = false;
                PlayerSelectionEffect(false);
            }

        }
    }

    /// <summary>
    /// Shows or hides every try icon at once.
    /// </summary>
    public void PlayerTriesEmpty(bool toggle)
    {
        foreach (var t in Playertries)
        {
            t.SetActive(toggle);
        }
    }

    public void LooseTryEffect()
    {
        SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.damageSound);
        this.Damage.SetActive(true);
        // Marks the damage effect as triggered on its PlayerMissedEffect component.
        this.Damage.GetComponent<PlayerMissedEffect>().damaged = true;
    }


    // Save score base on level
    private void SaveLevelBaseScore(int level, int score)
    {
        // Stops at the first stage whose level matches. The save runs even when no stage matches
        // or the score is not higher.
        for (var item = 0; item < PlayFabManager.Stats.level.Stages.Count; item++)
        {
            var data = PlayFabManager.Stats.level.Stages[item];
            if (data.level == level)
            {
                if (data.score < score)
                {
                    data.score = score;

                    PlayFabManager.Stats.level.Stages[item].score = data.score;
                }

                break;
            }
        }
        // save me to playerprefs
        PlayFabManager.SaveToPlayerPref(true);
    }

    // Reset game score after complete one level succesfully or game over
    public void resetGameScore()
    {
        this.ScoreCount = 0;
        // Reads the count back through the singleton instance, which is this object, so the label
        // shows 0.
        this.Score.text = UnitySingleton<GameManagerController>.Instance.ScoreCount.ToString();
    }

    private void ResetSideWallCount()
    {
        // Every collider must carry a Side_wall component, or this throws.
        foreach (Transform t in Colliders)
        {
            Side_wall sidewall = t.GetComponent<Side_wall>();
            sidewall.onceHit = false;
        }
    }

    public void CheckLevelCompleted()
    {
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer)
        {
            // Needs every ball cleared while at least one try remains.
            if (this.Ballcount <= 0 && this.playertries >= 1)
            {
                // Tutorial path: it marks the tutorial done, saves this stage, adds a record for
                // level 2 and shows the stars, without raising OnLevelCompleted.
                if (!PlayFabManager.Stats.firstTimePlay) //if user is plyaying first stage level 1 
                {
                    Uievent.setCameraLayer();
                    TutorialCompleted.SetActive(true);
                    PlayFabManager.Stats.firstTimePlay = true;
                    int score = ScoreCount;
                    this.stagesController.UpdateExistingStage(LevelManger.instance.levelcount, score, 0, playertries);
                    this.stagesController.AddNewStageJason(2, 0, 0, 0);
                    StartCoroutine(this.getStars(playertries));
                }
                else if (this.playertries == 3)
                {
                    this.StartGame = false;
                    levelcompleted_panel.transform.Find("_level_count").GetComponent<Text>().text = "Level " + LevelManger.instance.levelcount;
                    dholEffect.SetActive(true);
                    SingletoneBehaviour<AudioManager>.Instance.playDholSound(SingletoneBehaviour<AudioManager>.Instance.dholSound, true);
                    StartCoroutine(LevelCompletedAfterCelebration());
                }
                else
                {
                    // Otherwise the music stops and the completion event is raised at once.
                    SingletoneBehaviour<AudioManager>.Instance.stopSingle();
                    EventSys.OnLevelCompleted.Invoke();
                }
            }
        }
        else
        {
            if (Ballcount <= 0)
            {
                // In multiplayer the match ends 1 s after the last ball is cleared.
                StartCoroutine(MatchFinishEnumerator());
            }
        }
    }

    IEnumerator LevelCompletedAfterCelebration()
    {
        yield return new WaitForSeconds(3);
        // Stops the second sound source started for the celebration, then completes the level.
        SingletoneBehaviour<AudioManager>.Instance.stopExtraSFx(SingletoneBehaviour<AudioManager>.Instance.soundSource2);
        EventSys.OnLevelCompleted.Invoke();
    }

    IEnumerator MatchFinishEnumerator()
    {
        yield return new WaitForSeconds(1);

        EventSys.OnMatchFinish.Invoke();
    }

    /// <summary>
    /// Only StartGame changes here.
    /// </summary>
    private void OnCompleteLevel(float time, bool gamestart)
    {
        this.StartGame = gamestart;
    }

    //Update star base on count value respectively on level key
    private void UpdateStarsDataPerLevel(int level, int stars)
    {
        for (var item = 0; item < PlayFabManager.Stats.level.Stages.Count; item++)
        {
            var data = PlayFabManager.Stats.level.Stages[item];
            if (data.level == level)
            {
                if (data.stars < stars)
                {
                    data.stars = stars;
                }

                break;
            }
        }
    }

    /// <summary>
    /// count is the number of tries left. 1, 2 or 3 give that many stars and coins; any other value
    /// shows no stars and adds no coins, but still refreshes the coins and saves.
    /// </summary>
    private IEnumerator getStars(int count)
    {
        CoinLevelCompleted.text = "0";
        foreach (var item in stars)
        {
            item.SetActive(false);
        }

        if (count == 1)
        {
            stars[0].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            this.UpdateStarsDataPerLevel(LevelManger.instance.levelcount, 1);
            PlayFabManager.Stats.coins += 1;
            this.scoreCountEffect.startCountScore(CoinLevelCompleted, 1);
        }
        else if (count == 2)
        {
            stars[0].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            yield return new WaitForSeconds(0.2f);
            stars[1].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            this.UpdateStarsDataPerLevel(LevelManger.instance.levelcount, 2);
            PlayFabManager.Stats.coins += 2;

            this.scoreCountEffect.startCountScore(CoinLevelCompleted, 2);
        }
        else if (count == 3)
        {
            // Three stars appear 0.15 s apart in the order 0, 2, 1.
            yield return new WaitForSeconds(0.15f);
            stars[0].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            yield return new WaitForSeconds(0.15f);
            stars[2].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            yield return new WaitForSeconds(0.15f);
            stars[1].SetActive(true);
            SingletoneBehaviour<AudioManager>.Instance.PlayOnShot(SingletoneBehaviour<AudioManager>.Instance.starSound);
            this.UpdateStarsDataPerLevel(LevelManger.instance.levelcount, 3);
            PlayFabManager.Stats.coins += 3;
            this.scoreCountEffect.startCountScore(CoinLevelCompleted, 3);
        }

        this.updateCoins();
        PlayFabManager.SaveToPlayerPref(true);
    }

    /// <summary>
    /// Adds an empty record for the next level up to level 200. For example, level 7 adds level 8;
    /// at 200 the next-level button is hidden.
    /// </summary>
    public void unlockNextLevel()
    {
        int value = LevelManger.instance.levelcount;
        if (value < 200)
        {
            value++;
            this.stagesController.AddNewStageJason(value, 0, 0, 0);
        }
        else
        {
            BtnPlayNext.SetActive(false);
        }
    }

    /// <summary>
    /// Counts 1 to 4 pick bonuses[1] to bonuses[4]; any other count, including 0 or 5, picks
    /// bonuses[0]. bonusCount is cleared afterwards.
    /// </summary>
    public void spawnWallBonus(Vector3 pos, int count)
    {
        if (count == 1)
        {
            spawnbonus.spawnBonus(this.bonuses[1], pos);
        }
        else if (count == 2)
        {
            spawnbonus.spawnBonus(this.bonuses[2], pos);
        }
        else if (count == 3)
        {
            spawnbonus.spawnBonus(this.bonuses[3], pos);
        }
        else if (count == 4)
        {
            spawnbonus.spawnBonus(this.bonuses[4], pos);
        }
        else
        {
            spawnbonus.spawnBonus(bonuses[0], pos);
        }
        this.bonusCount = 0;
    }

    public void spawnDuringHitPotBonus(Vector3 pos)
    {
        spawnbonus.spawnBonus(this.bonuses[2], pos);
    }

    public void SpawnGoldenKanchaBonus(Vector3 pos)
    {
        spawnbonus.spawnBonus(this.bonuses[5], pos);
    }

    public void drawTrail(Vector3 origin, Vector3 destinstion)
    {
        StartCoroutine(createSwipeTrail(origin, destinstion));
    }
    /// <summary>
    /// The far end grows by 0.3 per frame, and Lerp clamps its t at 1. For dist = 2, x reaches the
    /// full length on the fourth frame (t = 1.2), and the loop ends after seven frames when counter
    /// reaches 2.1, after which the trail is hidden.
    /// </summary>
    IEnumerator createSwipeTrail(Vector3 origin, Vector3 destination)
    {
        LineRenderer swipe = this.Swipetrail.GetComponent<LineRenderer>();
        swipe.SetPosition(0, origin);
        dist = Vector3.Distance(origin, destination);
        while (counter < dist)
        {
            counter += .3f;
            float x = Mathf.Lerp(0, dist, counter);
            Vector3 pointAlongLine = x * Vector3.Normalize(destination - origin) + origin;
            swipe.SetPosition(1, pointAlongLine);
            yield return new WaitForEndOfFrame();
        }
        counter = 0;
        dist = 0;
        hideTrail(false);
    }

    public void hideTrail(bool toggle)
    {
        this.Swipetrail.SetActive(toggle);
    }

    // Change material of hole/thali
    public void changeHoleMaterial(string name)
    {
        if (CurrentHole != null)
        {
            if (name == "DrySoil")
            {
                CurrentHole.GetComponent<Renderer>().material.mainTexture = holesMaterials[0];
                setGroundPhysics(name);
                // Only grassy ground shows the grass patches.
                GrassPatch(CurrentHole, false);
            }
            else if (name == "WetSoil")
            {
                CurrentHole.GetComponent<Renderer>().material.mainTexture = holesMaterials[1];
                MeshCollider holeCollider = CurrentHole.GetComponent<MeshCollider>();
                holeCollider.material = Wet;
                setGroundPhysics(name);
                GrassPatch(CurrentHole, false);
            }
            else if (name == "SandySoil")
            {
                CurrentHole.GetComponent<Renderer>().material.mainTexture = holesMaterials[2];
                MeshCollider holeCollider = CurrentHole.GetComponent<MeshCollider>();
                holeCollider.material = Sandy;
                setGroundPhysics(name);
                GrassPatch(CurrentHole, false);
            }
            else if (name == "GrassySoil")
            {
                CurrentHole.GetComponent<Renderer>().material.mainTexture = holesMaterials[3];
                MeshCollider holeCollider = CurrentHole.GetComponent<MeshCollider>();
                holeCollider.material = Dry;
                setGroundPhysics(name);
                GrassPatch(CurrentHole, true);
            }
            else if (name == "RockySoil")
            {
                CurrentHole.GetComponent<Renderer>().material.mainTexture = holesMaterials[4];
                MeshCollider holeCollider = CurrentHole.GetComponent<MeshCollider>();
                holeCollider.material = Dry;
                setGroundPhysics(name);
                GrassPatch(CurrentHole, false);
            }
        }
    }

    private void GrassPatch(GameObject hole, bool toggle)
    {
        hole.transform.Find("patches").gameObject.SetActive(toggle);
    }

    /// <summary>
    /// Dry, grassy and rocky ground use mass 2, wet ground 2.3 and sandy ground 3 for the player's
    /// marble.
    /// </summary>
    private void setGroundPhysics(string name)
    {
        MeshCollider holeCollider = CurrentHole.GetComponent<MeshCollider>();
        switch (name)
        {
            case "DrySoil":
                holeCollider.material = Dry;
                setPlayer(2f);
                break;
            case "WetSoil":
                holeCollider.material = Wet;
                setPlayer(2.3f);
                break;
            case "GrassySoil":
                holeCollider.material = Dry;
                setPlayer(2f);
                break;
            case "RockySoil":
                    holeCollider.material = Dry;
                setPlayer(2f);
                break;
            case "SandySoil":
                holeCollider.material = Sandy;
                setPlayer(3f);
                break;
        }
    }

    /// <summary>
    /// The mass applies to child 1 of the first player marble, unless that child is named "metal";
    /// with no player marble, nothing changes.
    /// </summary>
    private void setPlayer(float mass)
    {
        if (Kanchayspawner.kanchaypool.playerKanchay.Count > 0)
        {
            if (Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).name != "metal")
            {
                Rigidbody rigidbody = Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).GetComponent<Rigidbody>();
                rigidbody.mass = mass;
            }
        }
    }

    /// <summary>
    /// Only during the tutorial. Switching the object off and on again makes its enabled components
    /// run OnEnable again. The Animator is switched off so that AnimateHand moves the hand from the
    /// striker toward dest at the hand's own height.
    /// </summary>
    private void HandSwipe(Vector3 dest)
    {
        if (!PlayFabManager.Stats.firstTimePlay)
        {

            hand.SetActive(false);
            hand.GetComponent<AnimateHand>().enabled = true;
            hand.GetComponent<Animator>().enabled = false;
            AnimateHand handMove = hand.GetComponent<AnimateHand>();
            hand.transform.position = new Vector3(Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).transform.position.x, hand.transform.position.y, Kanchayspawner.kanchaypool.playerKanchay[0].transform.GetChild(1).transform.position.z);
            handMove.pointB = new Vector3(dest.x, hand.transform.position.y, dest.z);
            hand.SetActive(true);
        }
    }
    /// <summary>
    /// The reverse of HandSwipe: the Animator runs the tap animation at pos's x and z, and
    /// AnimateHand is switched off.
    /// </summary>
    public void playclickAnim(Vector3 pos)
    {
        hand.GetComponent<AnimateHand>().enabled = false;
        hand.SetActive(true);
        hand.GetComponent<Animator>().enabled = true;
        hand.transform.position = new Vector3(pos.x, hand.transform.position.y, pos.z);
    }

    public void hideHandAnim()
    {
        hand.SetActive(false);
    }


}
