/*
 * Counts a Text score label up by one point per frame until the given number of points has been
 * added.
 */
using UnityEngine;
using System;
using System.Collections;
using UnityEngine.UI;
public class ScoreCountEffect : MonoBehaviour
{
    Coroutine routine;
    public void startCountScore(Text Score_Label, int score)
    {
        if (routine == null)
        {
            StartCoroutine(count(Score_Label, score));
        }
        else
        {
            StopCoroutine(routine);
            // A restart first resets the label to GameManagerController's ScoreCount.
            Score_Label.text = GameManagerController.Instance.ScoreCount.ToString();
            StartCoroutine(count(Score_Label, score));
        }
    }

    IEnumerator count(Text Score_Label, int score)
    {
        // The label must parse as an integer or Convert.ToInt32 throws FormatException; "120" with
        // score 3 shows 121, 122, 123 over three frames.
        int point = Convert.ToInt32(Score_Label.text);
        while (score > 0)
        {
            point = Convert.ToInt32(Score_Label.text) + 1;
            Score_Label.text = point.ToString();
            score--;
            yield return new WaitForEndOfFrame();
        }
    }
}
