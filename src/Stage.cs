using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Data for one level tab: level number, stars and best score.
/// </summary>
public class Stage : MonoBehaviour {

    public int level;

    public int stars;

    public int score;

    [HideInInspector]

    public int reward;




    /// <summary>
    /// The tab's button: hides the level map and plays this tab's level.
    /// </summary>
    public void play_level()
    {
        LevelManger.instance.levelcount = level;
        UnitySingleton<GameManagerController>.Instance.Stages_panel.SetActive(false);
        UiEvents.Instance.play_startLevel();
    }

    public void play_click_sound()
    {
        UnitySingleton<GameManagerController>.Instance.Uievent.play_click_sound();
    }
    
}
