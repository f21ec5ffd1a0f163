/*
 * Flies the course player, moving it right at a speed that OnRestart tweens and tilting it with
 * its vertical velocity. After each touch gesture it gets an upward push on the next physics step,
 * and it shoots when more than one finger is down. OnStart, OnGameOver and OnRestart switch the
 * playing flag, collider and gravity, while obstacles call Bounce, GetAilment and CureAilment. The
 * soaring flag carries a gesture from the touch callback to FixedUpdate, which applies the force
 * once and clears it.
 */
using System.Collections.Generic;
using UnityEngine;
using Lean.Touch;

public class LunettaCoursePlayerController : MonoBehaviour {

    public float speed = 1;
    public GameObject shotPrefab;
    public ParticleSystem stars;

    bool playing;
    bool soaring;
    float soaringForce = 50;
    bool shootResting;

    Rigidbody2D body;
    Animator anim;
    Collider2D coll;
    TrailRenderer trail;
    LunettaCourseSceneController scene;

    int updateSpeedLtid;

    void Awake() {
        scene = Util.FindScene<LunettaCourseSceneController>();
        body = GetComponent<Rigidbody2D>();
        anim = GetComponentInChildren<Animator>();
        coll = GetComponent<Collider2D>();
    }

    void Start() {
        anim.SetTrigger("Fly");
        trail = GetComponentInChildren<TrailRenderer>();
        trail.sortingLayerName = SortingLayers.ForegroundFar.ToString();
    }

    void FixedUpdate() {
        Vector2 vel = body.velocity;
        vel.x = speed;
        body.velocity = vel;
        // Rotation in degrees equals vertical speed, so climbing at 10 tilts the body 10°.
        body.rotation = vel.y;
        // Clearing soaring while not playing discards a gesture queued just before game over.
        soaring &= playing;
        if(soaring) {
            body.AddForce(new Vector2(0, soaringForce));
            soaring = false;
        }
    }

    public void OnRestart() {
        OnGameOver();
        CureAilment();
        LeanTween.cancel(updateSpeedLtid);
        // Speed ramps from 7 up to 50 and back over the two one-second ping-pong passes.
        updateSpeedLtid = LeanTween.value(7, 50, 1)
            .setEaseInOutSine().setRepeat(2).setLoopPingPong().setOnUpdate(UpdateSpeed).id;
    }

    void UpdateSpeed(float newSpeed) {
        speed = newSpeed;
    }

    public void OnStart() {
        playing = true;
        coll.enabled = true;
        body.gravityScale = 2;
        coll.enabled = true;
    }

    public void OnGameOver() {
        // The guard runs the game-over glide to y 0 only once, even though OnRestart calls this
        // method every time.
        if(!playing) return;
        playing = false;
        coll.enabled = false;
        body.gravityScale = 0;
        body.velocity = new Vector2(body.velocity.x, 0);
        LeanTween.moveY(gameObject, 0, 3).setEaseInOutSine();
    }

    void OnEnable() {
        LeanTouch.OnGesture += OnGesture;
    }

    void OnDisable() {
        LeanTouch.OnGesture -= OnGesture;
    }

    void OnGesture(List<LeanFinger> fingers) {
        if(!playing) return;
        // Shots are spaced by shootResting, which ResetShoot clears 0.5 s after each shot. Every
        // gesture while playing also sets soaring, whether or not it shoots.
        if(fingers.Count > 1 && !shootResting) {
            Shoot();
        }
        soaring = true;
    }

    public void Shoot() {
        anim.SetTrigger("Shoot");
        shootResting = true;
        CancelInvoke("ResetShoot");
        Invoke("ResetShoot", 0.5f);
        // The shot appears 3 units ahead and 0.3 above, in the player's rotated frame.
        Vector3 pos = transform.TransformPoint(new Vector3(3, 0.3f));
        Instantiate(shotPrefab, pos, Quaternion.identity);
    }

    void ResetShoot() {
        shootResting = false;
    }

    public void Bounce() {
        Vector2 vel = body.velocity;
        // Energy lost is vertical speed over 50, for example 0.4 at speed 20.
        float strain = Mathf.Abs(vel.y) / 50;

        GetAilment();

        GameHitDesc gameHit = new GameHitDesc();
        gameHit.position = transform.position;
        gameHit.energyChange = -strain;
        scene.OnHit(gameHit);

        // A falling player bounces up at half its speed, at least 10, and a rising one is sent
        // down at a quarter, at least 5. Falling at -30 gives 15, and rising at 8 gives -5.
        if(vel.y < 0) {
            vel.y = Mathf.Max(10, -vel.y / 2);
        } else {
            vel.y = -Mathf.Max(5, vel.y / 4);
        }
        body.velocity = vel;
    }

    public void GetAilment() {
        stars.Play();
        // A repeat hit restarts the two-second timer.
        CancelInvoke("CureAilment");
        Invoke("CureAilment", 2);
    }

    public void CureAilment() {
        CancelInvoke("CureAilment");
        stars.Stop();
    }
}
