/*
 * Writes the stored cumulative score into a Text each time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class UpdateCummolativeScore : MonoBehaviour
{
    public Text score; 

    private void OnEnable()
    {
        score.text = PlayFabManager.Stats.score.ToString();
    }
}
