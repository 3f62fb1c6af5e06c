/*
 * On enable, shows LevelManger's current levelcount as the word Level followed by the number.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateLevel : MonoBehaviour
{
    public Text level_count;
    private void OnEnable()
    {
        int level = LevelManger.instance.levelcount;
        level_count.text = "Level " + level;
    }
}
