/*
 * Randomizes a log's roll and tilts its holder by an amount that shrinks as timing grows.
 */
using UnityEngine;
using MelbeRia;

public class WataDojoLogController : MonoBehaviour
{
	public float timing;
	public Transform log;

	public void Setup()
	{
		// The int Range excludes the maximum, so this yields 0, 90 or 180 degrees.
		float mainAngle = UnityEngine.Random.Range(0, 3) * 90;
		// This gives only -20 or 0, since Range(-1, 1) returns -1 or 0.
		float extraAngle = UnityEngine.Random.Range(-1, 1) * 20;
		log.localEulerAngles = new Vector3(mainAngle + extraAngle, 0, 0);

		// Timing 0.5 or less gives full tilt (30 to 60 degrees), 0.75 halves it, and 1 or more
		// gives none.
		var rotationFactor = Mathf.Clamp01(timing * -2f + 2f);
		var direction = 1 - Util.RandomBoolAsInt() * 2;

		float rotation = UnityEngine.Random.Range(rotationFactor * 30f, rotationFactor * 60f) * direction;
		transform.localEulerAngles = new Vector3(0f, 0f, rotation);
	}
}
