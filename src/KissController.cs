/*
 * Loops a kiss on a skinned mesh. After one second it blends shape 0 from 0 to 100 over 0.5 s,
 * holds for 0.1 s, and blends back. It then waits a random delay, plays a particle burst, and
 * repeats. The coroutines run on the MovementEffects Timing scheduler, tied to this object, and
 * StopAnimation kills the loop and clears the particles. SetupIfNeeded lets either public method
 * run before Start.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class KissController : MonoBehaviour, ModelAnimator {
	private SkinnedMeshRenderer mesh;
	private ParticleSystem moons;

	private CoroutineHandle kissHandle;
	private bool setup;


	private void Start() {
		SetupIfNeeded();
	}

	private void SetupIfNeeded() {
		if (setup) {
			return;
		}
		setup = true;

		mesh = GetComponentInChildren<SkinnedMeshRenderer>();
		moons = GetComponentInChildren<ParticleSystem>();
	}

	public void StartAnimation() {
		SetupIfNeeded();

		// Resets the shape so each start begins from weight 0.
		mesh.SetBlendShapeWeight(0, 0);
		kissHandle = Util.RunCoroutine(Kiss(), gameObject);
	}

	private IEnumerator<float> Kiss() {
		while (true) {
			yield return Timing.WaitForSeconds(1.0f);

			// Each blend runs to the end before the next step starts.
			yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 0, 100, 0.5f), gameObject);
			yield return Timing.WaitForSeconds(0.1f);
			yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 100, 0, 0.5f), gameObject);

			var repeatDelay = Util.RandomFromXTo2X(2);
			yield return Timing.WaitForSeconds(repeatDelay);
			// The particles fire at the end of each cycle, after the random delay, and then the
			// one-second wait starts again.
			moons.Play();
		}
	}

	public void StopAnimation() {
		SetupIfNeeded();
		Timing.KillCoroutines(kissHandle);
		moons.Stop();
		moons.Clear();
	}
}
