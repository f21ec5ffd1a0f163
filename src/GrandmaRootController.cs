/*
 * Drives an animated character's gaze. A coroutine waits, picks a random look point, eases the
 * Animator's "x" and "y" floats toward it, and then schedules itself again. A click while the Idle
 * state plays restarts this loop from the centre, after a shake and a particle burst.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class GrandmaRootController : MonoBehaviour {

	private Vector2 _target;
	
	private Animator anim;
	private ParticleSystem particle;
	
	/// <summary>
	/// Each assignment also writes both components to the Animator, so setting target is what moves
	/// the gaze.
	/// </summary>
	private Vector2 target {
		get { return _target; }
		set {
			_target = value;
			anim.SetFloat("x", value.x);
			anim.SetFloat("y", value.y);
		}
	}
	
	private void Start () {
		anim = GetComponent<Animator>();
		particle = GetComponentInChildren<ParticleSystem>();
		target = Vector2.zero;
		Util.RunCoroutine(TakeALookAround(2), gameObject);
	}
	
	public void OnClick() {
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("Idle")) {
			anim.SetTrigger("Shake");
			particle.Play();
			
			// Killing this object's coroutines before starting a new one leaves a single look loop
			// running.
			Util.KillCoroutines(gameObject);
			target = Vector2.zero;
			Util.RunCoroutine(TakeALookAround(2), gameObject);
		}
	}
	
	private IEnumerator<float> TakeALookAround(float delay) {
		
		yield return Timing.WaitForSeconds(delay);
		
		// Get a new target not too close as to be a noticeable difference.
		Vector2 oldTarget = target;
		Vector2 newTarget = Vector2.zero;
		float distance = 1f;
		for (int a = 0; a < 5; a++) {
			newTarget = Random.insideUnitCircle;
			// Upward picks are flattened, so a y of 0.5 becomes 0.1.
			if (newTarget.y > 0) newTarget.y /= 5f;
			distance = Vector2.Distance(oldTarget, newTarget);
			// Up to five picks are tried; if none is more than 0.5 away, the last pick is used
			// anyway.
			if (distance > 0.5f) break;
		}
		
		// Lerp to it
		float progress = 0;
		while (progress < 1) {
			// Dividing by distance makes a move last about distance seconds, so a 0.8 unit move
			// takes about 0.8 s.
			progress += Time.deltaTime / distance;
			target = Vector2.Lerp(oldTarget, newTarget, progress);
			yield return 0;
		}
		
		// Again 
		float nextDelay = Util.RandomFromXTo2X(5);
		Util.RunCoroutine(TakeALookAround(nextDelay), gameObject);
	}

}
