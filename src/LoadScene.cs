/*
 * Waits time seconds after the object starts, then loads the MainMenu scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour
{

    public float time;

    IEnumerator Start()
    {

        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("MainMenu");
    }
}
