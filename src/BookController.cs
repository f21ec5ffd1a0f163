/*
 * Shakes the object around Z after a delay from Util.RandomFromXTo2X(5), then schedules itself
 * again when the shake completes.
 */
using UnityEngine;

public class BookController : MonoBehaviour {
	void Start () {
		Wiggle();
	}

	void Wiggle () {
		float delay = Util.RandomFromXTo2X(5f);
		LeanTween.rotateZ(gameObject, 5f, 0.2f).setDelay(delay).setEaseShake().setRepeat(2).setOnComplete(Wiggle);
	}
}
