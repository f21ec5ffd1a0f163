/*
 * Sets the trail's sorting layer and order, then loops the object forever along a local spline.
 */
using UnityEngine;

public class IslandLunettaMobiusController : MonoBehaviour
{
	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		TrailRenderer trail = GetComponent<TrailRenderer>();
		trail.sortingLayerName = SortingLayers.Foreground.ToString();
		trail.sortingOrder = 15;

		// These points trace a figure eight around the local origin; the repeated zero points at
		// both ends are the spline's control points, so each 7-second loop starts and ends at the
		// origin.
		Vector3[] positions = new Vector3[] {
			Vector2.zero,
			Vector2.zero,
			new Vector2(1, -0.5f),
			new Vector2(1.4f, 0),
			new Vector2(1, 0.5f),
			Vector2.zero,
			new Vector2(-1, -0.5f),
			new Vector2(-1.4f, 0),
			new Vector2(-1, 0.5f),
			Vector2.zero,
			Vector2.zero
		};

		LeanTween
			.moveSplineLocal(gameObject, positions, 7)
			.setOrientToPath2d(true)
			.setLoopClamp();
	}
}
