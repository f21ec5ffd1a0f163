/*
 * Breathes the waves by alternating MoveOut and MoveIn through completion callbacks, scaling
 * between targetScale and 1 with a new random duration on each step.
 */
using System;
using UnityEngine;

public class IslandWavesController : MonoBehaviour
{
	public float targetScale = 1.1f;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		MoveOut();
	}

	private void MoveIn()
	{
		Scale(1, MoveOut);
	}

	private void MoveOut()
	{
		Scale(targetScale, MoveIn);
	}

	private void Scale(float scale, Action onComplete)
	{
		float duration = Util.RandomFromXTo2X(3);
		// The Vector2 converts to a Vector3 with z 0, so the z scale is also tweened to 0.
		LeanTween
			.scale(gameObject, new Vector2(scale, scale), duration)
			.setEaseInOutSine()
			.setOnComplete(onComplete);
	}
}
