/*
 * Plays a one-shot smile fade on a skinned mesh. Blend shape 0 is set to 100, held for one second,
 * then lowered to 0 over 0.7 s in a coroutine started through Util. StopAnimation kills that
 * coroutine and leaves the shape at whatever weight it has reached.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class SmileController : MonoBehaviour, ModelAnimator {
	private SkinnedMeshRenderer mesh;
	private bool setup;

	private CoroutineHandle smileHandle;


	private void Start() {
		SetupIfNeeded();
	}

	private void SetupIfNeeded() {
		if (setup) {
			return;
		}
		setup = true;

		mesh = GetComponentInChildren<SkinnedMeshRenderer>();
	}

	public void StartAnimation() {
		SetupIfNeeded();

		mesh.SetBlendShapeWeight(0, 100);
		smileHandle = Util.RunCoroutine(Smile(), gameObject);
	}

	private IEnumerator<float> Smile() {
		yield return Timing.WaitForSeconds(1.0f);
		yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 100, 0, 0.7f), gameObject);
	}

	public void StopAnimation() {
		Timing.KillCoroutines(smileHandle);
	}
}
