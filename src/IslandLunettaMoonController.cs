/*
 * Bobs the moon on a ping-pong move and, after a 2-second delay, tilts it to -15 degrees.
 */
using UnityEngine;

public class IslandLunettaMoonController : MonoBehaviour
{
	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		LeanTween
			.moveLocal(gameObject, new Vector2(0.3f, 4), 4)
			.setEaseInOutSine()
			.setLoopPingPong();

		LeanTween
			.rotateZ(gameObject, -15, 4)
			.setDelay(2)
			.setEaseInOutQuad()
			.setOnComplete(KeepRotating);
	}

	/// <summary>
	/// Called once the first tilt ends, this starts an endless ping-pong between -15 and 5 degrees.
	/// </summary>
	private void KeepRotating()
	{
		LeanTween
			.rotateZ(gameObject, 5, 4)
			.setEaseInOutQuad()
			.setLoopPingPong();
	}
}
