using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class HelicopterBladesController : MonoBehaviour {

	private void Start () {
		Util.RunCoroutine(RotateBlades(), gameObject);
	}

	/// <summary>
	/// Mirrors the blades on X every 0.1 s instead of truly rotating them.
	/// </summary>
	private IEnumerator<float> RotateBlades() {
		// Kind of a fake, blink-ish rotation for the blades to convey movement.
		while (true) {
			yield return Timing.WaitForSeconds(0.1f);
			Vector3 scale = transform.localScale;
			scale.x = -scale.x;
			transform.localScale = scale;
		}
	}

}
