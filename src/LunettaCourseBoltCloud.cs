/*
 * Runs an endless cycle on this cloud. It tints grey while charging, then plays a sound, enables
 * the bolt's collider and animates the bolt. After one second it fades back to white before
 * charging again.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class LunettaCourseBoltCloud : MonoBehaviour
{
    public GameObject bolt;
    public float initialChargeTime = 0f;

    private AudioSource audioSource;

    void Awake()
    {
        audioSource = GetComponent<AudioSource>();
    }
    void Start()
    {
        // The coroutine is tied to this game object.
        Util.RunCoroutine(ChargeBolt(initialChargeTime), gameObject);
    }

    IEnumerator<float> ChargeBolt(float chargeTime)
    {
        while (true)
        {
            bolt.transform.localScale = Vector3.zero;
            LeanTween.color(gameObject, new Color(0.75f, 0.75f, 0.75f), chargeTime).setEaseInOutSine();
            yield return Timing.WaitForSeconds(chargeTime);

            audioSource.Play();
            bolt.GetComponent<Collider2D>().enabled = true;
            LeanTween.scaleY(bolt, 1f, 0.2f);
            LeanTween.scaleY(bolt, 0.95f, 0.1f).setDelay(0.2f).setRepeat(8).setLoopPingPong();
            LeanTween.scaleX(bolt, 1f, 0.5f).setEaseOutBack();
            LeanTween.scaleX(bolt, 0f, 0.5f).setDelay(0.5f).setEaseInCirc();

            // The bolt's X scale grows for 0.5s, then shrinks to zero over the next 0.5s, so this
            // one-second wait covers both.
            yield return Timing.WaitForSeconds(1f);

            chargeTime = 0.5f;
            LeanTween.color(gameObject, Color.white, chargeTime).setEaseInOutSine();
            yield return Timing.WaitForSeconds(chargeTime);
        }
    }
}
