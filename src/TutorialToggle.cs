/*
 * Stores two options, hand animation and tutorial, as 1 or 0 in PlayerPrefs when their toggles
 * change. Whenever the object is enabled, it sets the toggles from those stored values.
 */
using com.ootii.Messages;
using UnityEngine;
using UnityEngine.UI;

public class TutorialToggle : MonoBehaviour
{
    public Toggle handAnimation, tutorial;

    /// <summary>
    /// Called with the toggle's new state; on is saved as 1 and off as 0.
    /// </summary>
    public void handAnimationToggle(bool toggle)
    {
        Debug.Log("hand animation" + toggle.ToString());

        if (toggle)
        {
            PlayerPrefs.SetInt("handAnimation", 1);
        }
        else
        {
            PlayerPrefs.SetInt("handAnimation", 0);
        }
    }
    public void tutorialToggle(bool toggle)
    {
        Debug.Log("tutorial" + toggle.ToString());

        if (toggle)
        {
            PlayerPrefs.SetInt("tutorial", 1);
        }
        else
        {
            PlayerPrefs.SetInt("tutorial", 0);
        }
    }

    void OnEnable()
    {
        Debug.Log("hand Animation: " + PlayerPrefs.GetInt("handAnimation"));
        Debug.Log("tutorial hand: " + PlayerPrefs.GetInt("tutorial"));


        // Without a stored key the toggle keeps its current state; any stored value other than 1
        // turns it off.
        if (PlayerPrefs.HasKey("handAnimation"))
        {
            int check = PlayerPrefs.GetInt("handAnimation");

            if (check == 1)
                handAnimation.isOn = true;
            else
                handAnimation.isOn = false;
        }

        if (PlayerPrefs.HasKey("tutorial"))
        {
            int checkT = PlayerPrefs.GetInt("tutorial");

            if (checkT == 1)
                tutorial.isOn = true;
            else
                tutorial.isOn = false;
        }

    }
}
