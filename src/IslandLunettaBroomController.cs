/*
 * Flies a broom across the screen along a LeanTween spline, alternating direction between flights.
 * Start builds both point arrays once and launches FlyBy, which waits, flips the sprite, places
 * it, starts the spline tween, toggles forward and then schedules another FlyBy of itself. The
 * forward field carries over between runs, so each flight takes the other path.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandLunettaBroomController : MonoBehaviour
{
	public bool forward;

	private Vector3[] forwardPath;
	private Vector3[] backwardPath;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		forwardPath = ForwardPath();
		backwardPath = BackwardPath();

		TrailRenderer tr = GetComponent<TrailRenderer>();
		tr.sortingLayerName = SortingLayers.Overlay.ToString();
		tr.sortingOrder = 0;

		Util.RunCoroutine(FlyBy(3f), gameObject);
	}

	private IEnumerator<float> FlyBy(float delay)
	{
		yield return MovementEffects.Timing.WaitForSeconds(delay);

		GetComponent<SpriteRenderer>().flipY = !forward;
		// Each start position equals the first point of the path chosen below, so the spline
		// begins where the broom already sits.
		transform.position = forward ? new Vector2(-20, -2) : new Vector2(20, 0);

		float duration = forward ? 5 : 6;
		Vector3[] path = forward ? forwardPath : backwardPath;

		LeanTween
			.moveSpline(gameObject, path, duration)
			.setOrientToPath2d(true);

		forward = !forward;
		// The next wait starts counting as soon as this tween is launched, not when the flight
		// ends.
		float nextDelay = Util.RandomFromXTo2X(12);

		Util.RunCoroutine(FlyBy(nextDelay), gameObject);
	}

	private Vector3[] ForwardPath()
	{
		// The outer points are repeated because a LeanTween spline uses its first and last points
		// as control points, so the curve passes through the duplicated ends.
		return new Vector3[] {
			new Vector2(-20, -2),
			new Vector2(-20, -2),
			new Vector2(-12, 1),
			new Vector2(-4, -0.5f),
			new Vector2(+4, 2.5f),
			new Vector2(+12, 1),
			new Vector2(+20, 4),
			new Vector2(+20, 4)
		};
	}

	private Vector3[] BackwardPath()
	{
		// Runs right to left and loops once near the centre, passing through (0, -5) both before
		// and after the loop.
		return new Vector3[] {
			new Vector2(+20, 0),
			new Vector2(+20, 0),
			new Vector2(+8, -4),
			new Vector2(+0, -5),
			new Vector2(-3.3f, -3.1f),
			new Vector2(-4.1f, +0),
			new Vector2(-3.1f, +3.1f),
			new Vector2(+0, +4.4f),
			new Vector2(+3.1f, +3.1f),
			new Vector2(+4.1f, +0),
			new Vector2(+3.3f, -3.2f),
			new Vector2(+0, -5),
			new Vector2(-8, -4),
			new Vector2(-20, 0),
			new Vector2(-20, 0),
		};
	}
}
