/*
 * Rocks the kite and its fish in opposite directions, each through 5 degrees on a 3-second
 * ping-pong.
 */
using UnityEngine;

public class IslandWataKiteController : MonoBehaviour
{
	public GameObject fish;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		LeanTween
			.rotateAround(gameObject, Vector3.forward, -5, 3)
			.setEaseInOutSine()
			.setLoopPingPong();

		LeanTween
			.rotateAround(fish, Vector3.forward, +5, 3)
			.setEaseInOutSine()
			.setLoopPingPong();
	}
}
