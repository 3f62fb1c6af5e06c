using UnityEngine;

/// <summary>
/// A window that is shown by OpenWindow and hidden, or destroyed, by CloseWindow.
/// </summary>
public class GenericWindow : MonoBehaviour
{
    public virtual void OpenWindow()
    {
        gameObject.SetActive(true);
    }

    public virtual void CloseWindow(bool destroy)
    {
        if (destroy)
        {
            Destroy(gameObject);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
