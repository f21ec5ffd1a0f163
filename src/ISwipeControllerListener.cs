/// <summary>
/// Callback contract with one method for each horizontal swipe direction.
/// </summary>
public interface ISwipeControllerListener
{
    void SwipeLeft();
    void SwipeRight();
}
