/*
 * Gives every light and solar panel its own random timing, so they fade and tilt out of step with
 * each other instead of in unison.
 */
using UnityEngine;

public class IslandUltraController : MonoBehaviour
{
	public GameObject[] lights;
	public GameObject[] solars;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		foreach (GameObject l in lights) {
			LeanTween
				.alpha(l, 0, Util.RandomFromXTo2X(3))
				.setEaseInOutSine()
				.setLoopPingPong();
		}

		foreach (GameObject s in solars) {
			LeanTween
				.rotateZ(s, +20, Util.RandomFromXTo2X(8))
				.setDelay(Util.RandomFromXTo2X(2))
				.setEaseInOutExpo()
				.setLoopPingPong();
		}
	}
}
