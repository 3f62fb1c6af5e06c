using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

/// <summary>
/// A simple dialog that allows two choices of response.
/// </summary>
public class GenericDialog : GenericWindow
{
    #region Serialized Fields

    [CanBeNull, SerializeField] Button _cancel;
    [CanBeNull, SerializeField] Button _yes;
    [CanBeNull, SerializeField] Button _no;

    #endregion

    /// <summary>
    /// Opens the window with two optional choices.
    /// </summary>
    /// <param name="yesAction">The action executed if selecting YES.</param>
    /// <param name="noAction">The action executed if selecting NO.</param>
    public void OpenWindow(UnityAction yesAction, UnityAction noAction)
	{
		// Old listeners are cleared first so that reopening doesn't stack handlers from earlier
		// calls. Each open binds only the actions passed in this time.
		base.OpenWindow();

        if(_yes != null)
		    _yes.onClick.RemoveAllListeners();

        if(_no!= null)
		    _no.onClick.RemoveAllListeners();

        if(_cancel != null)
            _cancel.onClick.RemoveAllListeners();

        if (_yes != null)
        {
            _yes.onClick.AddListener(() =>
            {
                // The window closes before the action runs. yesAction and noAction must not be
                // null whenever the matching button exists.
                ResponseReceived();
                yesAction();
            });
        }

        if (_no != null)
        {
            _no.onClick.AddListener(() =>
            {
                ResponseReceived();
                noAction();
            });
        }

        if (_cancel != null)
        {
            // Cancel only closes the window and runs neither action.
            _cancel.onClick.AddListener(ResponseReceived);
        }
    }

    void ResponseReceived()
    {
        CloseWindow(false);
    }
}
