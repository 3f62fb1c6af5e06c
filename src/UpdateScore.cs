using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the current ScoreCount as plain digits in a Text each time the object is enabled.
/// </summary>
public class UpdateScore : MonoBehaviour
{
    public Text Score;
    private void OnEnable()
    {
        Score.text = UnitySingleton<GameManagerController>.Instance.ScoreCount.ToString();
    }
}
