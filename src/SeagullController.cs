/*
 * Fires the Animator's "Fly" trigger again and again after random waits, from a coroutine that
 * Start launches on this object. PlaySound plays the attached AudioSource.
 */
using System.Collections.Generic;
using UnityEngine;

public class SeagullController : MonoBehaviour {

    private Animator anim;

    void Start() {
        anim = GetComponent<Animator>();
        Util.RunCoroutine(Flyby(), gameObject);
    }

    /// <summary>
    /// The loop has no exit. Each pass waits first and then fires, so the first flight comes only
    /// after one full random delay.
    /// </summary>
    private IEnumerator<float> Flyby() {
        while (true) {
            float delay = Util.RandomFromXTo2X(13); // From x to 2x
            yield return MovementEffects.Timing.WaitForSeconds(delay);
            anim.SetTrigger("Fly");
        }
    }

    public void PlaySound() {
        GetComponent<AudioSource>().Play();
    }

}
