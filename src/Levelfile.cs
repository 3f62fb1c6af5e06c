/*
 * Plain data holders for level progress and player game data: a list of per-level stage records
 * and counters for items, coins and score, with a health float beside each power-up count. The
 * classes carry only fields and auto-properties, with no logic.
 */
using System.Collections.Generic;
public class LevelStage
{
    /// <summary>
    /// Initialised inline, so a new LevelStage starts with an empty list rather than null;
    /// GameDataParameters.level does the same for its LevelStage.
    /// </summary>
    public List<StageLevel> Stages = new List<StageLevel>();
}
public class levelProgress
{
    public int level { get; set; }
    public int stars { get; set; }
    public int score { get; set; }
}
public class StageLevel
{
    public int level { get; set; }
    public int reward { get; set; }
    public int score { get; set; }
    public int stars { get; set; }
}


public class GameDataParameters
{

    //Game Data
    public string UserNamePlayerPref;
    public bool firstTimePlay;

    public LevelStage level = new LevelStage();


    public int boomerang;
    public float boomerang_health;


    public int bouncy;
    public float bouncy_health;

    public int coins;

    public int dry;

    public int grassy;

    public int hero;
    public float hero_health;

    

    public int jumpy;
    public float jumpy_health;


    public int magic;
    public float magic_health;

      public int metal;
    public float metal_health;

    public int removeAds;

    public int rocky;

    public int sandy;

    public int score;

    public int speedy;
    public float speedy_health;

    public int wet;


}
