using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The Escape key (Android back) opens the quit confirmation rather than quitting.
/// </summary>
public class QUIT : MonoBehaviour
{
    public GameObject quitConfirmation;


    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            quitConfirmation.SetActive(true);
        }


    }
}
