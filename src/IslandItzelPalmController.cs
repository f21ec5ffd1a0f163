/*
 * Rocks the object about its forward axis by the oscillation angle, six seconds each way,
 * endlessly.
 */
using UnityEngine;
using UnityEngine.UI;

public class IslandItzelPalmController : MonoBehaviour {

	public float oscillation;

	private void Start() {
		float duration = 6;
		LeanTween.rotateAround(gameObject, transform.forward, oscillation, duration).setEaseInOutBack().setLoopPingPong();
	}
}
