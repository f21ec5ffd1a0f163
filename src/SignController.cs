/*
 * Shakes the sign and its shadow together, and schedules itself again each time the sign's tween
 * completes.
 */
using UnityEngine;

public class SignController : MonoBehaviour {

    public GameObject shadow;

    void Start() {
        Wiggle();
    }
    
    // Wiggle randomly every 5-20 seconds
    private void Wiggle() {
        // With int arguments, Random.Range excludes the upper bound, so the delay is a whole
        // number of seconds from 5 to 19.
        float delay = Random.Range(5, 20);
        LeanTween.rotateZ(gameObject, 10, 0.3f).setDelay(delay).setEaseShake().setRepeat(2).setOnComplete(Wiggle);
        LeanTween.rotateZ(shadow, -5, 0.3f).setDelay(delay).setEaseShake().setRepeat(2);
    }

}
