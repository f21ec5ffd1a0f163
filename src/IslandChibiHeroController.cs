using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class IslandChibiHeroController : MonoBehaviour {

	public Vector2[] waypoints;
	public int currentWaypoint;

	private Animator anim;

	private void Start() {
		anim = GetComponent<Animator>();
		transform.position = waypoints[currentWaypoint];
		Util.RunCoroutine(WanderAbout(), gameObject);
	}

	/// <summary>
	/// Walks between adjacent waypoints forever, pausing about 8 s between moves.
	/// </summary>
	private IEnumerator<float> WanderAbout() {
		while (true) {
			// Wait for some while
			yield return Timing.WaitForSeconds(Util.RandomInNeighbourhood(8, 0.5f));

			// Don't interrupt poses
			if (anim.GetCurrentAnimatorStateInfo(0).IsName("Pose")) {
				// While posing the walk is skipped and retried after the next wait.
				continue;
			}

			// Only one next choice from extremes, but random if between two. 
			int targetWaypoint;
			if (currentWaypoint == 0) {
				targetWaypoint = currentWaypoint + 1;
			} else if (currentWaypoint == waypoints.Length - 1) {
				targetWaypoint = currentWaypoint - 1;
			} else {
				targetWaypoint = currentWaypoint + (Util.RandomBool() ? 1 : -1);
			}

			// Rotate model
			transform.localScale = new Vector3(currentWaypoint - targetWaypoint, 1, 1);

			// Animate and Move
			Vector2 cur = waypoints[currentWaypoint];
			Vector2 tar = waypoints[targetWaypoint];

			// curX, curY, aX, aY, bX, bY, targetX, targetY
			Vector3[] spline = new Vector3[] {
				new Vector2(cur.x, cur.y),
				new Vector2(cur.x, cur.y),
				new Vector2(Mathf.Lerp(cur.x, tar.x, 0.35f), Mathf.Lerp(cur.y, tar.y, 0.45f)),
				new Vector2(Mathf.Lerp(cur.x, tar.x, 0.65f), Mathf.Lerp(cur.y, tar.y, 0.55f)),
				new Vector2(tar.x, tar.y),
				new Vector2(tar.x, tar.y)
			};
			LeanTween.moveSpline(gameObject, spline, 8f).setEaseInOutSine();
			anim.SetFloat("Speed", 1f);

			// Waits as long as the 8 s tween so Speed goes back to 0 on arrival.
			yield return Timing.WaitForSeconds(8);
			anim.SetFloat("Speed", 0f);

			// Update current waypoint (proposes a new one to force switching between extremes on same random)
			currentWaypoint = targetWaypoint;
		}
	}

	public void OnTouch() {
		// Poses are only started while standing still.
		if (anim.GetFloat("Speed") == 0) {
			anim.SetTrigger("Pose");
		}
	}

	public void PlayParticles() {
		ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
		if (ps != null) ps.Play();
	}

	public void StopParticles() {
		ParticleSystem ps = GetComponentInChildren<ParticleSystem>();
		if (ps != null) ps.Stop();
	}

}
