/*
 * Keeps shaking the object's Z rotation: each Wiggle schedules a tween that calls Wiggle again
 * when it completes, first after initialDelay and then after repeatDelay, until
 * StopWigglingForAttention cancels it.
 */
using UnityEngine;

public class WiggleToGetAttention : MonoBehaviour
{
    public float initialDelay;
    public float repeatDelay;

    private float delay;

    void Start()
    {
        delay = initialDelay;
        Wiggle();
    }

    void Wiggle()
    {
        LeanTween.rotateZ(gameObject, 4.0f, 0.2f).setDelay(delay).setEaseShake().setRepeat(2).setOnComplete(Wiggle);
        delay = repeatDelay;
    }

    public void StopWigglingForAttention()
    {
        LeanTween.cancel(gameObject);
        // Cancelling leaves the object at whatever angle it had reached, so the rotation is set
        // back to zero.
        gameObject.transform.localEulerAngles = Vector3.zero;
    }
}
