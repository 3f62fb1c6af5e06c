/// <summary>
/// A marble that can be chosen as the target of the next shot.
/// </summary>
public interface ISelectedKancha
{
    void TargetKancha();
}
