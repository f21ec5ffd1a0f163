/*
 * Steers the balloon-game player toward the touch point and tilts it with its motion, and it
 * applies a timed ailment that slows and shrinks it. FixedUpdate reads the fingers on each physics
 * step. GetAilment and CureAilment share velocityLimit and the scale tween, and a scheduled
 * CureAilment ends the ailment after five seconds unless it is cured sooner.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class LillaBalloonsPlayerController : MonoBehaviour {

    public ParticleSystem stars;
    float velocityLimit = 10f;

    Rigidbody2D body;
    Camera cam;

    void Awake() {
        cam = Camera.main;
        body = GetComponent<Rigidbody2D>();
    }

    public void Reset() {
        CureAilment();
        FlyTo(Vector3.zero);
    }

    public void FlyTo(Vector3 target) {
        body.velocity = target - transform.position;
    }

    void FixedUpdate() {
        List<LeanFinger> fingers = LeanTouch.GetFingers(true, 0);
        if(fingers.Count != 0) {
            Vector2 absolute = LeanGesture.GetScreenCenter(fingers);
            Vector3 world = cam.ScreenToWorldPoint(absolute);
            world.z = 0;
            Vector2 delta = world - transform.localPosition;
            // Velocity is the whole gap to the fingers' centre, capped at velocityLimit, so speed
            // drops as the player nears the finger.
            body.velocity = Vector2.ClampMagnitude(delta, velocityLimit);
        }

        // Atan2 with x first gives the angle away from straight up. The sine of twice that angle
        // peaks at 45° of travel, and the tilt reaches at most 0.2 rad, about 11.5°, fading out
        // below speed 2.
        float deg = Mathf.Atan2(body.velocity.x, body.velocity.y);
        deg = Mathf.Sin(2 * deg) * Mathf.Rad2Deg * 0.2f;
        float proportion = Mathf.Clamp01(body.velocity.magnitude / 2);
        body.rotation = deg * proportion;
    }

    public void GetAilment() {
        stars.Play();
        velocityLimit = 5f;
        LeanTween.scale(gameObject, Vector3.one * 2 / 3, 0.5f).setEaseInBack();
        // Cancelling first means a repeated ailment restarts the five-second timer.
        CancelInvoke("CureAilment");
        Invoke("CureAilment", 5f);
    }

    public void CureAilment() {
        CancelInvoke("CureAilment");
        stars.Stop();
        velocityLimit = 10f;
        LeanTween.scale(gameObject, Vector3.one, 0.5f).setEaseOutBack();
    }
}
