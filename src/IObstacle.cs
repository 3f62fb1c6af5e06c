/// <summary>
/// An obstacle that shakes the camera when the striker hits it.
/// </summary>
public interface IObstacle
{
    void ShakeCamera(float duration, float amount);
}
