/*
 * Builds the single-player level map from the saved stage records. Each record becomes a tab
 * showing its level, best score and stars, and one extra next-level tab ends the list.
 * UpdateExistingStage and AddNewStageJason change those records and save them to PlayerPrefs, and
 * ShowStages rebuilds every tab from them. The tabs list holds the created objects, so each
 * rebuild destroys the previous set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using com.ootii.Messages;
using com.cab.spinwheel;

public class Stages : BroadcasterAndReciever
{
    /// <summary>
    /// Running tab counter during one ShowStages call; it names each tab and gives the next-level
    /// number, and is reset to 0 at the end.
    /// </summary>
    private int count;

    public Transform Parent;

    public GameObject tab;

    public Sprite lockedstar, unlockedstar;

    /// <summary>
    /// Scratch references filled per tab in LoadStage; they only ever point at the tab being built.
    /// </summary>
    private Text _scoreCounter, _rewardCounter, _levelCounter;
    public Text coinsCounter;
    Image star1, star2, star3;

    /// <summary>
    /// Set while searching in AddNewStageJason and put back to false before that method returns.
    /// </summary>
    bool isLevelExist = false;

    public ScrollRect scrollview;

    private List<GameObject> tabs;

    public GameObject nextlevel;

    private void Awake()
    {
        tabs = new List<GameObject>();
    }

    /// <summary>
    /// Gameplay music starts here only in single-player mode; the extra sound source is stopped
    /// either way before the map is rebuilt and the coin count shown.
    /// </summary>
    private void OnEnable()
    {
        if (Singleton.Instance.Type == Singleton.GameType.SinglePlayer)
            AudioManager.Instance.PlaySingleBG(AudioManager.Instance.GamePlaySound, 0.2f);
        AudioManager.Instance.stopExtraSFx(AudioManager.Instance.soundSource2);
        ShowStages();
        coinsCounter.text = PlayFabManager.Stats.coins.ToString();
    }


    /// <summary>
    /// Keeps the best result per field: with 2 stars and 500 stored, a run of 3 stars and 400
    /// leaves 3 stars and 500. Only the first record with that level is checked. If none matches,
    /// nothing changes, but the data is still saved and the map redrawn.
    /// </summary>
    public void UpdateExistingStage(int level, int score, int reward, int stars)
    {
        List<StageLevel> list = PlayFabManager.Stats.level.Stages;
        for (int i = 0; i < list.Count; i++)
        {
            StageLevel p = list[i];

            if (p.level == level)
            {
                if (p.stars < stars)
                {
                    list[i].stars = stars;
                }
                if (p.score < score)
                {
                    list[i].score = score;
                }

                break;
            }
        }

        PlayFabManager.SaveToPlayerPref(true);

        ShowStages();


    }



    /// <summary>
    /// Adds a record only when no stored record has that level, so a replay never creates a
    /// duplicate; the map is not redrawn here.
    /// </summary>
    public void AddNewStageJason(int level, int score, int reward, int stars)
    {
        List<StageLevel> list = PlayFabManager.Stats.level.Stages;

        foreach (StageLevel s in list)
        {
            if (s.level == level)
            {
                isLevelExist = true;
                break;
            }
        }

        if (!isLevelExist)
        {
            StageLevel list_temp = new StageLevel();
            list_temp.level = level;
            list_temp.score = score;
            list_temp.reward = reward;
            list_temp.stars = stars;

            list.Add(list_temp);
            isLevelExist = false;
        }
        else
        {
            isLevelExist = false;
        }

        PlayFabManager.SaveToPlayerPref(true);
    }
    public void ShowStages()
    {

        List<StageLevel> list = PlayFabManager.Stats.level.Stages;
        // Old tabs go first so repeated calls do not stack copies.
        ClearListOfTabs();
        for (int i = 0; i < list.Count; i++)
        {
            count++;
            GameObject contentTab = Instantiate(tab);
            Stage stage = contentTab.GetComponent<Stage>();
            stage.level = list[i].level;
            stage.stars = list[i].stars;
            stage.score = list[i].score;


            tabs.Add(contentTab);
            LoadStage(contentTab, stage);
            contentTab.transform.localEulerAngles = Vector3.zero;
        }

        // After the loop, count equals the number of records, so the next-level tab gets one more:
        // three stored levels give level 4.
        GameObject nextLvl = Instantiate(nextlevel);
        count++;
        BuyNextLevel.level = count;


        // SetParent keeps world position, rotation and scale by default, so local position, scale
        // and rotation are set again after parenting.
        nextLvl.transform.SetParent(Parent);
        nextLvl.transform.localPosition = new Vector2(nextLvl.transform.position.x, nextLvl.transform.position.y);
        nextLvl.transform.localScale = new Vector2(1f, 1f);
        nextLvl.transform.localEulerAngles = Vector3.zero;

        tabs.Add(nextLvl);
        UnitySingleton<GameManagerController>.Instance.SetScrollViewPos();
        count = 0;
    }

    /// <summary>
    /// Sums the score of every stored stage, so 120 and 300 give 420. It returns 0 whenever the gdp
    /// key is missing from PlayerPrefs, whatever the records hold.
    /// </summary>
    public int CummulativeScore()
    {
        int scoresum = 0;
        if (PlayerPrefs.HasKey("gdp"))
        {
            for (int i = 0; i < PlayFabManager.Stats.level.Stages.Count; i++)
            {
                scoresum += PlayFabManager.Stats.level.Stages[i].score;
            }

            return scoresum;
        }

        return 0;
    }

    /// <summary>
    /// The tab prefab must have children named LevelCount, _socrecounter, star1, star2 and star3,
    /// or the lookups below fail.
    /// </summary>
    void LoadStage(GameObject contentTab, Stage stage)
    {

        _levelCounter = contentTab.transform.Find("LevelCount").GetComponent<Text>();
        _scoreCounter = contentTab.transform.Find("_socrecounter").GetComponent<Text>();
        star1 = contentTab.transform.Find("star1").GetComponent<Image>();
        star2 = contentTab.transform.Find("star2").GetComponent<Image>();
        star3 = contentTab.transform.Find("star3").GetComponent<Image>();


        _levelCounter.text = "Level " + stage.level;
        _scoreCounter.text = stage.score.ToString();

        // The star count fills stars from the left, so 2 fills star1 and star2; 0 or any value
        // outside 1 to 3 shows all three locked.
        switch (stage.stars)
        {

            case 1:
                star1.sprite = unlockedstar;
                star2.sprite = lockedstar;
                star3.sprite = lockedstar;
                break;

            case 2:
                star1.sprite = unlockedstar;
                star2.sprite = unlockedstar;
                star3.sprite = lockedstar;
                break;

            case 3:
                star1.sprite = unlockedstar;
                star2.sprite = unlockedstar;
                star3.sprite = unlockedstar;
                break;

            default:
                star1.sprite = lockedstar;
                star2.sprite = lockedstar;
                star3.sprite = lockedstar;
                break;
        }


        contentTab.transform.SetParent(Parent);
        contentTab.transform.localPosition = new Vector2(contentTab.transform.position.x, contentTab.transform.position.y);
        contentTab.transform.localScale = new Vector2(1f, 1f);
        // Tabs are named by their 1-based position, since count was raised before this call.
        contentTab.name = count.ToString();

    }


    /// <summary>
    /// Destroy takes effect at the end of the frame, so the old tabs still exist briefly after the
    /// list is cleared.
    /// </summary>
    void ClearListOfTabs()
    {
        if (tabs.Count > 0)
        {
            foreach (GameObject c in tabs)
            {
                Destroy(c);
            }

            tabs.Clear();
        }
    }

}
