/*
 * Fades a CanvasGroup from fully visible toward minimum over duration seconds after each enable,
 * then deactivates its own object once alpha reaches 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class FadeIn_Effect : MonoBehaviour
{
    public float maximum = 1.0f;
    public float minimum = 0.0f;
	public float duration = 20.0f;
	private float startTime;
    public CanvasGroup _Tutor;

    float t;
    void OnEnable()
    {
        _Tutor.alpha = 1;
        startTime = Time.time;
    }

    void Update()
	{
		t = (Time.time - startTime) / duration;
        // Example: 10 s into a 20 s duration, t is 0.5 and alpha is 0.5.
        _Tutor.alpha = Mathf.SmoothStep(maximum, minimum, t);
        if (_Tutor.alpha <= 0)
        {
            this.gameObject.SetActive(false);
        }

    }

    public void reset()
    {
        this.gameObject.SetActive(false);
    }

}
