/*
 * Repeatedly sends a neon trail along the waypoints at a speed of 4 units per second. After each
 * pass it waits long enough for the trail to fade completely, then hides it by setting its time to
 * 0 before the next run.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandUltraNeonController : MonoBehaviour
{
	public Vector2[] waypoints;

	private TrailRenderer trail;
	private float trailTime;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		trail = GetComponent<TrailRenderer>();
		trail.sortingLayerName = "Default";
		trail.sortingOrder = 1;
		trailTime = trail.time;

		Util.RunCoroutine(MoveAround(), gameObject);
	}

	private IEnumerator<float> MoveAround()
	{
		while (true) {
			yield return MovementEffects.Timing.WaitForSeconds(
				Util.RandomFromXTo2X(3)
			);

			trail.time = trailTime;
			// Teleports to the first waypoint, so the array must hold at least one point; with
			// only one, no moves are queued and totalDuration stays 0.
			transform.position = waypoints[0];

			float totalDuration = 0;
			LTSeq seq = LeanTween.sequence();
			for (int i = 1; i < waypoints.Length; i++) {
				float distance = Vector2.Distance(waypoints[i], waypoints[i - 1]);
				// The duration is distance divided by 4, so a 6-unit leg takes 1.5 s.
				float duration = distance / 4;

				totalDuration += duration;

				seq.append(
					LeanTween.move(gameObject, waypoints[i], duration)
				);
			}

			// The extra trailTime lets the tail catch up to the last waypoint before the trail is
			// hidden.
			yield return MovementEffects.Timing.WaitForSeconds(
				totalDuration + trailTime
			);
			trail.time = 0;
			
			yield return MovementEffects.Timing.WaitForSeconds(2);
		}
	}
}
