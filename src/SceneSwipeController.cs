/*
 * Forwards horizontal swipes that neither start nor end over the GUI to the scene's
 * ISwipeControllerListener, and listens to the global swipe event only while the component is
 * enabled.
 */
using UnityEngine;

public class SceneSwipeController : MonoBehaviour
{
	private void OnEnable()
	{
		Lean.Touch.LeanTouch.OnFingerSwipe += OnFingerSwipe;
	}

	private void OnDisable()
	{
		Lean.Touch.LeanTouch.OnFingerSwipe -= OnFingerSwipe;
	}

	public void OnFingerSwipe(Lean.Touch.LeanFinger finger)
	{
		if (finger.IsOverGui || finger.StartedOverGui) { return; }

		ISwipeControllerListener scene = Util.FindScene<ISwipeControllerListener>();

		Vector2 delta = finger.SwipeScreenDelta;
		// A swipe counts as horizontal only when |x| exceeds |y|. For example, (-80, 30) swipes
		// left, while (-30, 80) does nothing.
		if (delta.x < -Mathf.Abs(delta.y))
		{
			scene.SwipeLeft();
		}
		else if (delta.x > Mathf.Abs(delta.y))
		{
			scene.SwipeRight();
		}
	}
}
