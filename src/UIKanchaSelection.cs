/*
 * Lets the player pick Auto or Manual Kancha selection and saves the choice as a string in
 * PlayerPrefs. The chosen button is disabled to mark it, and the saved choice is restored each
 * time the object is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public class UIKanchaSelection : MonoBehaviour
{
    public enum SelectionType { Auto, Manual }

    public static SelectionType Selectiontype = SelectionType.Auto;

    public Button Auto, Manual;
    /// <summary>
    /// With no saved value, Auto is chosen and saved; an unknown saved string leaves both buttons
    /// as they are.
    /// </summary>
    private void OnEnable()
    {
        if (PlayerPrefs.HasKey("KanchaSelection"))
        {
            switch (PlayerPrefs.GetString("KanchaSelection"))
            {
                case "Auto":
                    SelectAuto();
                    break;
                case "Manual":
                    SelectManual();
                    break;
                default:
                    break;
            }
        }
        else
        {
            SelectAuto();
        }
    }
    public void SelectManual()
    {
        PlayerPrefs.SetString("KanchaSelection", UIKanchaSelection.SelectionType.Manual.ToString());
        Auto.interactable = true;
        Manual.interactable = false;
    }
    public void SelectAuto()
    {
        PlayerPrefs.SetString("KanchaSelection", UIKanchaSelection.SelectionType.Auto.ToString());
        Auto.interactable = false;
        Manual.interactable = true;
    }
}
