using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Shows the current ScoreCount as Score: followed by the number, read again each time the object
/// is enabled.
/// </summary>
public class UpdateReward : MonoBehaviour
{
    public Text score;
    private void OnEnable()
    {
        int scorePoints = UnitySingleton<GameManagerController>.Instance.ScoreCount;
        score.text = "Score: " + scorePoints.ToString();
    }
}
