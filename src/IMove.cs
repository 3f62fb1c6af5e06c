/// <summary>
/// A striker that a swipe moves: the angle and length of the swipe, and a constant force.
/// </summary>
public interface IMove
{
    void MovePlayer(float angle, float force, float constForce);
}
