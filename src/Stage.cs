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




    public void play_click_sound()
    {
        UnitySingleton<GameManagerController>.Instance.Uievent.play_click_sound();
    }
    
}
