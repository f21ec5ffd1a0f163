/*
 * Bobs the bus up and down and pulses its engine's x scale, while a coroutine sends it across the
 * screen at random intervals.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandUltraBusController : MonoBehaviour
{
	public GameObject engine;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		LeanTween
			.moveY(gameObject, 3, 3)
			.setEaseInOutSine()
			.setLoopPingPong();

		LeanTween
			.scaleX(engine, 1.2f, 0.25f)
			.setEaseInSine()
			.setLoopPingPong();

		Util.RunCoroutine(RideTheSkies(), gameObject);
	}

	private IEnumerator<float> RideTheSkies()
	{
		while (true) {
			yield return MovementEffects.Timing.WaitForSeconds(
				Util.RandomFromXTo2X(8)
			);

			// Moves from x 20 to x -20 over 10 s; the vertical bob keeps running, because that
			// tween drives only the y axis.
			LeanTween
				.moveX(gameObject, -20, 10)
				.setFrom(20);

			// This waits out the full crossing, so a new crossing never starts while one is still
			// in progress.
			yield return MovementEffects.Timing.WaitForSeconds(10);
		}
	}
}
