/*
 * Waits 2.5 seconds after each enable, then switches itself off and on, which starts the wait
 * again.
 */
using UnityEngine;
using System.Collections;

public class HoleEffect : MonoBehaviour {
	
	void OnEnable () {
     StartCoroutine("off_effect");
	}
    IEnumerator off_effect()
    {
        yield return new WaitForSeconds(2.5f);
        gameObject.SetActive(false);
        gameObject.SetActive(true);
    }
}
