/*
 * Holds the player's saved game data in the static Stats, which is persisted as JSON in
 * PlayerPrefs and merged with a copy stored through the online services. Awake loads or creates
 * Stats, and SaveToPlayerPref writes it back and can also push it to the server. When an existing
 * user is reported, the server copy is requested. A successful reply runs UpdateData, which keeps
 * the larger of each local and remote value, merges per-stage progress in CompareLevelProgress,
 * and then saves locally and remotely.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using System.Linq;
using UnityEngine;

public class PlayFabManager : BroadcasterAndRecieverSingletonPersistent<PlayFabManager> {
    public enum AnalyticsTypes { GameStart, GameLevel, RewardedVedio }
    /// <summary>
    /// Default first stage used by InitStats; the same object is added to Stats.level.Stages, so
    /// later edits to that stage also show through this field.
    /// </summary>
    public StageLevel StageLevel = new StageLevel {
        level = 1,
        score = 0,
        reward = 0,
        stars = 0
    };
    public enum playerdatatype
    {
        data,
        Scores
    }
    /// <summary>
    /// Static so that the static SaveToPlayerPref and other classes such as RestorePurchase can
    /// reach it; Awake may replace the whole object with a deserialized one.
    /// </summary>
    public static GameDataParameters Stats = new GameDataParameters();
    public override void Awake()
    {
        base.Awake();
        try
        {
            // A jsonString entry is older saved data: it is loaded, rewritten under gdp without
            // contacting the server, and deleted, so this branch runs only once.
            if (PlayerPrefs.HasKey("jsonString"))
            {
                Stats = JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("jsonString"));
                SaveToPlayerPref(false);
                PlayerPrefs.DeleteKey("jsonString");
            }
            else
            {
                // On the first run with no save, defaults are built and stored at once, so the
                // next launch takes the gdp branch.
                if (!PlayerPrefs.HasKey("gdp"))
                {
                    InitStats();
                    SaveToPlayerPref(false);
                }
                else
                {
                    Stats = JsonConvert.DeserializeObject<GameDataParameters>(PlayerPrefs.GetString("gdp"));
                }
            }
        }
        catch (Exception e)
        {
            // A failed parse or save is only logged; Stats then keeps the value it had before,
            // which is the initial empty GameDataParameters if deserialization threw.
            Debug.Log("./././/: "+e.Message);
        }
    }
    protected override void Start() {
        base.Start();
        // A changed player name is stored in Stats only in memory; it reaches PlayerPrefs with the
        // next SaveToPlayerPref call.
        UnitySingletonPersistent<EventManager>.Instance.OnUpdatePlayerInfo.AddListener((name, country) => {
            Stats.UserNamePlayerPref = name;
        });

        if (!OnlineServices.IsLogin) {
            SendAnalytics(AnalyticsTypes.GameStart.ToString());
        }
    }

    /// <summary>
    /// Serializes the whole Stats to the gdp key; when isSendOnServer is true, the same string is
    /// also sent as the user's custom data under the key data. Errors are logged and not rethrown.
    /// </summary>
    public static void SaveToPlayerPref(bool isSendOnServer)
    {
        try
        {
            String json = JsonConvert.SerializeObject(Stats);
            PlayerPrefs.SetString("gdp", json);
            if (isSendOnServer)
            {
                UnitySingletonPersistent<OnlineServicesManager>.Instance.SaveUserCustomData(playerdatatype.data.ToString(), PlayerPrefs.GetString("gdp"));
            }
        }
        catch (Exception e)
        {

            UnityEngine.Debug.Log(",.,.,..,.,.,., Exception././././//"+e.Message);
        }
        
    }

    private void InitStats() {
        Stats.level.Stages=new List<StageLevel>();
        Stats.level.Stages.Add(StageLevel);

        Stats.score = 0;
        Stats.removeAds = 0;
        Stats.dry = 0;
        Stats.wet = 0;
        Stats.sandy = 0;
        Stats.rocky = 0;
        Stats.grassy = 0;

        Stats.jumpy = 0;
        Stats.jumpy_health = 0;
        Stats.speedy = 0;
        Stats.speedy_health = 0;
        Stats.magic = 0;
        Stats.magic_health = 0;
        Stats.boomerang = 0;
        Stats.boomerang_health = 0;
        Stats.metal = 0;
        Stats.metal_health = 0;
        Stats.hero = 0;
        Stats.hero_health = 0;
        Stats.bouncy = 0;
        Stats.bouncy_health = 0;

        Stats.coins = 0;
        Stats.firstTimePlay = false;
    }

    /// <summary>
    /// Keeps a running count per key in PlayerPrefs and posts the new total, so the third call with
    /// GameStart posts 3.
    /// </summary>
    private void SendAnalytics(string key) {
        if (PlayerPrefs.HasKey(key)) {
            int res = PlayerPrefs.GetInt(key);
            res++;
            PlayerPrefs.SetInt(key, res);
        }
        else {
            PlayerPrefs.SetInt(key, 1);
        }

        UnityAnalytics.Post(key, PlayerPrefs.GetInt(key));
    }

    protected override void SubscribeToEvents() {
        base.SubscribeToEvents();
        // An existing account triggers a fetch of its stored data under the key data; the reply
        // arrives through the success, failed or empty events below.
        EventSys.OnUserAlreadyExistEvent.AddListener(() => {
            
            OnlineServices.GetUserCustomData(playerdatatype.data.ToString());
        });
        EventSys.OnGetUserCustomDataRecievingSuccesEvent.AddListener(data => {
            
            if (data != null)
            {
                UpdateData(data);
            }
        });
    

        EventSys.OnUserCustomDataRecievingFailedEvent.AddListener(() => {
            Debug.Log("OnUserCustomDataRecievingFailedEvent");
        });

        EventSys.OnUserCustomDataEmptyEvent.AddListener(() => {
            Debug.Log("OnUserCustomDataEmptyEvent");
        });
    }

    /// <summary>
    /// Posts several item and soil counts, plus the number of unlocked stages, to analytics, then
    /// returns Stats as JSON; it neither saves nor changes Stats.
    /// </summary>
    public string WriteJson() {
        GameDataParameters data  = Stats;
        UnityAnalytics.Post("GrassySoil", data.grassy);
        UnityAnalytics.Post("RockySoil", data.rocky);
        UnityAnalytics.Post("WetSoil", data.wet);
        UnityAnalytics.Post("SandySoil", data.sandy);
        UnityAnalytics.Post("Metal", data.metal);
        UnityAnalytics.Post("Bouncy", data.bouncy);
        UnityAnalytics.Post("Boomerang", data.boomerang);
        UnityAnalytics.Post("Speedy", data.speedy);
        UnityAnalytics.Post("Jumpy", data.jumpy);
        UnityAnalytics.Post("LevelsUnlocked", data.level.Stages.Count);
        return JsonConvert.SerializeObject(Stats);
    }

    /// <summary>
    /// Merges server data into Stats field by field, keeping the larger value of each counter:
    /// local coins 120 and server coins 80 stay 120, while server coins 150 would win. It sets
    /// firstTimePlay to true before anything else, refreshes the coin display when the level panel
    /// exists, and finishes with CompareLevelProgress, which also saves.
    /// </summary>
    private void UpdateData(string json) {
       
        Stats.firstTimePlay = true;
        GameDataParameters currentStats = Stats;
        GameDataParameters newStats = JsonConvert.DeserializeObject<GameDataParameters>(json);

        if (newStats.score > currentStats.score)
        {
            Stats.score = newStats.score;
        }

        if (newStats.removeAds > currentStats.removeAds) {
            Stats.removeAds = newStats.removeAds;
        }

        if (newStats.boomerang > currentStats.boomerang) {
            Stats.boomerang = newStats.boomerang;
        }

        if (newStats.boomerang_health > currentStats.boomerang_health) {
            Stats.boomerang_health = newStats.boomerang_health;
        }

        if (newStats.bouncy > currentStats.bouncy) {
            Stats.bouncy = newStats.bouncy;
        }

        if (newStats.bouncy_health > currentStats.bouncy_health) {
            Stats.bouncy_health = newStats.bouncy_health;
        }

        if (newStats.dry > currentStats.dry) {
            Stats.dry = newStats.dry;
        }

        if (newStats.grassy > currentStats.grassy) {
            Stats.grassy = newStats.grassy;
        }

        if (newStats.hero > currentStats.hero) {
            Stats.hero = newStats.hero;
        }

        if (newStats.hero_health > currentStats.hero_health) {
            Stats.hero_health = newStats.hero_health;
        }

        if (newStats.jumpy > currentStats.jumpy) {
            Stats.jumpy = newStats.jumpy;
        }

        if (newStats.jumpy_health > currentStats.jumpy_health) {
            Stats.jumpy_health = newStats.jumpy_health;
        }

        if (newStats.magic > currentStats.magic) {
            Stats.magic = newStats.magic;
        }

        if (newStats.magic_health > currentStats.magic_health) {
            Stats.magic_health = newStats.magic_health;
        }

        if (newStats.metal > currentStats.metal) {
            Stats.metal = newStats.metal;
        }

        if (newStats.metal_health > currentStats.metal_health) {
            Stats.metal_health = newStats.metal_health;
        }

        if (newStats.rocky > currentStats.rocky) {
            Stats.rocky = newStats.rocky;
        }

        if (newStats.sandy > currentStats.sandy) {
            Stats.sandy = newStats.sandy;
        }

        if (newStats.speedy > currentStats.speedy) {
            Stats.speedy = newStats.speedy;
        }

        if (newStats.speedy_health > currentStats.speedy_health) {
            Stats.speedy_health = newStats.speedy_health;
        }

        if (newStats.wet > currentStats.wet) {
            Stats.wet = newStats.wet;
        }

        if (newStats.coins > currentStats.coins) {
            Stats.coins = newStats.coins;
        }

        if (newStats.firstTimePlay) {
            Stats.firstTimePlay = true;
        }
        if (LevelPanelUIEvents.instance != null)
        {
            LevelPanelUIEvents.instance.updateCoins();
        }
        CompareLevelProgress(newStats.level.Stages);
    }
   
    /// <summary>
    /// For each index present in both lists, level, stars and score each take the larger value, and
    /// that value is written into both lists. Afterwards the longer list becomes
    /// Stats.level.Stages; on a tie the local list is kept. Example: 3 local stages and 5 from the
    /// server give 5 stages, the first 3 merged and the last 2 taken from the server unchanged.
    /// </summary>
    private void CompareLevelProgress(List<StageLevel> sp)
    {
        var curStat = Stats.level.Stages;
        // length ends up as the smaller count, so indexing stays inside both lists.
        var length = sp.Count;
        if(curStat.Count<sp.Count)
        {
            length = curStat.Count;
        }
        for(int i=0;i<length;i++)
        {
            if(sp[i].level>curStat[i].level)
            {
                curStat[i].level = sp[i].level;
            }
            else
            {
                // Writing back into sp keeps the server list in step, which matters when that list
                // is adopted below.
                sp[i].level = curStat[i].level;
            }
            if (sp[i].stars > curStat[i].stars)
            {
                curStat[i].stars = sp[i].stars;
            }
            else
            {
                sp[i].stars = curStat[i].stars;
            }
            if (sp[i].score > curStat[i].score)
            {
                curStat[i].score = sp[i].score;
            }
            else
            {
                sp[i].score = curStat[i].score;
            }
        }
        if(sp.Count>curStat.Count)
        {
            curStat = sp;
            Stats.level.Stages = curStat;
        }
        else
        {
            sp = curStat;
            Stats.level.Stages = sp;
        }
        SaveToPlayerPref(true);
    }

}
