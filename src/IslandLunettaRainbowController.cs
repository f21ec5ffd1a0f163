/*
 * Starts the rainbow fully transparent and, at random intervals, fades it to 0.35 alpha and back.
 */
using UnityEngine;

public class IslandLunettaRainbowController : MonoBehaviour
{
	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

		Fade();
	}

	private void Fade()
	{
		// The integer overload of Random.Range excludes its maximum, so the wait is 10 to 29
		// seconds.
		int delay = Random.Range(10, 30);

		LeanTween
			.alpha(gameObject, 0.35f, 4)
			.setDelay(delay)
			.setEaseInBounce()
			.setLoopPingPong()
			.setRepeat(2)
			.setOnComplete(Fade);
	}
}
