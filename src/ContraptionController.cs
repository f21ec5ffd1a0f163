/*
 * Spins each cog a full turn around its local z axis in a random direction, with a loop period
 * from Util.RandomFromXTo2X(5), until StopAnimation cancels the tweens on every cog.
 */
using UnityEngine;

public class ContraptionController : MonoBehaviour, ModelAnimator {
	/**
	 * Configuration
	**/

	public GameObject[] cogs;


	public void StartAnimation() {
		foreach (var cog in cogs) {
			int sign = Util.RandomSign();

			LeanTween.rotateAroundLocal(cog, Vector3.forward, 360 * sign, Util.RandomFromXTo2X(5))
				.setLoopClamp();
		}
	}

	public void StopAnimation() {
		foreach (var cog in cogs) {
			LeanTween.cancel(cog);
		}
	}
}
