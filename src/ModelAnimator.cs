/// <summary>
/// Contract with paired calls to start and stop a model's animation.
/// </summary>
public interface ModelAnimator
{
    void StartAnimation();
    void StopAnimation();
}
