/*
 * Keeps the owl on its spot every frame and makes it blink forever. After each random wait, a
 * double blink runs to completion before the next wait begins.
 */
using System.Collections.Generic;
using UnityEngine;

public class StudioOwlController : MonoBehaviour {
    public Transform owlSpot;
    public GameObject blink;

	void Start () {
        Util.RunCoroutine(Blink(), gameObject);
	}
	
	void Update () {
        transform.position = owlSpot.position;
	}

    private IEnumerator<float> Blink() {
        while (true) {
            yield return MovementEffects.Timing.WaitForSeconds(Util.RandomFromXTo2X(5));
            // Waiting for the inner coroutine keeps one blink sequence from overlapping the next.
            yield return Util.RunAndWaitCoroutine(BlinkTwice(), gameObject);
        }
    }

    private IEnumerator<float> BlinkTwice() {
        // The blink object is shown twice, with 0.1-second gaps between changes. Only the first
        // showing may be held longer.
        float blinkDelay = 0.1f;
        blink.SetActive(true);
        // When this check passes, the first showing lasts a random time based on 0.5 seconds
        // instead of 0.1.
        if (Util.RandomBool(4)) {
            // 1 in 4 chance to blink holding
            yield return MovementEffects.Timing.WaitForSeconds(Util.RandomFromXTo2X(0.5f));
        } else {
            yield return MovementEffects.Timing.WaitForSeconds(blinkDelay);
        }
        blink.SetActive(false);
        yield return MovementEffects.Timing.WaitForSeconds(blinkDelay);
        blink.SetActive(true);
        yield return MovementEffects.Timing.WaitForSeconds(blinkDelay);
        blink.SetActive(false);
    }
}
