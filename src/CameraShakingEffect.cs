/*
 * ShakeCamera starts a countdown that Update runs down each frame, placing the camera at random
 * offsets up to _amount from its Awake position until the time is used up.
 */
using UnityEngine;

/// <summary>
/// Shakes the camera around its resting position for a while, then puts it back.
/// </summary>
public class CameraShakingEffect : MonoBehaviour
{
    public float shakeDuration = 0.5f;
    public float shakeAmount = 0.3f;

    private Vector3 _restPosition;
    private float _timeLeft;
    private float _amount;

    public bool IsShaking { get { return _timeLeft > 0; } }

    private void Awake()
    {
        // The rest position is taken once, so any move made to the camera later is undone when a
        // shake ends.
        _restPosition = transform.localPosition;
    }

    public void ShakeCamera()
    {
        ShakeCamera(shakeDuration, shakeAmount);
    }

    public void ShakeCamera(float duration, float amount)
    {
        _timeLeft = duration;
        _amount = amount;
    }

    private void Update()
    {
        if (_timeLeft <= 0)
        {
            return;
        }
        _timeLeft -= Time.deltaTime;
        // On the frame the timer runs out, the camera returns to rest instead of taking one last
        // offset.
        transform.localPosition = _timeLeft > 0 ? _restPosition + Random.insideUnitSphere * _amount : _restPosition;
    }
}
