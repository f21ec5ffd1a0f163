using Lean.Touch;
using UnityEngine;

/// <summary>
/// The runner stays in place while the playfield scrolls by at its speed, which grows during a
/// round. A tap or a swipe up jumps, a swipe down slides under what hangs low; whatever it runs
/// into on a block is told so and reports the hit or boon to the scene.
/// </summary>
public class BraveRunnerPlayerController : MonoBehaviour {

	public float speed = 1;
	// Speed gained each second of a round.
	public float acceleration = 0.02f;
	// World units a second at speed 1: a block a second.
	public float unitSpeed = 7.5f;
	public float jumpSpeed = 12;
	public float superJumpSpeed = 20;
	public float slideTime = 1;

	BraveRunnerSceneController scene;
	Rigidbody2D body;
	BoxCollider2D coll;
	Animator anim;
	Vector2 standSize, standOffset;
	float groundY, gravityScale;
	bool grounded = true;
	float scroll, runUp;

	void Awake() {
		scene = Util.FindScene<BraveRunnerSceneController>();
		body = GetComponent<Rigidbody2D>();
		coll = GetComponent<BoxCollider2D>();
		anim = GetComponentInChildren<Animator>();
		standSize = coll.size;
		standOffset = coll.offset;
		groundY = transform.position.y;
		// Gravity acts only in the air; on the ground the runner stays at groundY.
		gravityScale = body.gravityScale;
		body.gravityScale = 0;
	}

	void OnEnable() {
		LeanTouch.OnFingerUp += OnFingerUp;
		LeanTouch.OnFingerSwipe += OnFingerSwipe;
	}

	void OnDisable() {
		LeanTouch.OnFingerUp -= OnFingerUp;
		LeanTouch.OnFingerSwipe -= OnFingerSwipe;
	}

	void OnFingerUp(LeanFinger finger) {
		// A finger lifted near where it went down is a tap; a swipe is handled on its own.
		if (scene.playing && finger.SwipeScreenDelta.magnitude < LeanTouch.SwipeThreshold) {
			Jump();
		}
	}

	void OnFingerSwipe(LeanFinger finger) {
		Vector2 swipe = finger.SwipeScreenDelta;
		if (!scene.playing || Mathf.Abs(swipe.y) < Mathf.Abs(swipe.x)) {
			return;
		}
		if (swipe.y > 0) {
			Jump();
		} else {
			Slide();
		}
	}

	public void Jump() {
		if (grounded) {
			StandUp();
			Launch(jumpSpeed);
		}
	}

	/// <summary>
	/// The trampoline's bounce, whether or not the runner is on the ground.
	/// </summary>
	public void SuperJump() {
		Launch(superJumpSpeed);
	}

	void Launch(float velocity) {
		grounded = false;
		body.gravityScale = gravityScale;
		body.velocity = new Vector2(0, velocity);
		anim.SetTrigger("Jump");
	}

	/// <summary>
	/// Half as tall for slideTime seconds, then up again.
	/// </summary>
	public void Slide() {
		if (!grounded) {
			return;
		}
		coll.size = new Vector2(standSize.x, standSize.y / 2);
		coll.offset = new Vector2(standOffset.x, standOffset.y - standSize.y / 4);
		anim.SetBool("Slide", true);
		CancelInvoke("StandUp");
		Invoke("StandUp", slideTime);
	}

	public void StandUp() {
		CancelInvoke("StandUp");
		coll.size = standSize;
		coll.offset = standOffset;
		anim.SetBool("Slide", false);
	}

	public bool Falling() {
		return body.velocity.y < 0;
	}

	/// <summary>
	/// Runs the playfield on by the distance over t seconds, before the round starts.
	/// </summary>
	public void GetReady(float runUpDistance, float t) {
		StandUp();
		runUp = 0;
		LeanTween.value(0, runUpDistance, t).setEaseInOutSine().setOnUpdate(RunUp);
	}

	void RunUp(float distance) {
		scroll -= distance - runUp;
		runUp = distance;
	}

	void Update() {
		if (scene.playing) {
			speed += acceleration * Time.deltaTime;
			scroll -= speed * unitSpeed * Time.deltaTime;
		}
		// Called every frame, so the sea drifts even while the runner stands still.
		scene.ScrollPlayfield(scroll);
		scroll = 0;
	}

	void FixedUpdate() {
		if (!grounded && body.velocity.y <= 0 && body.position.y <= groundY) {
			grounded = true;
			body.gravityScale = 0;
			body.velocity = Vector2.zero;
			body.position = new Vector2(body.position.x, groundY);
		}
	}

	void OnTriggerEnter2D(Collider2D other) {
		BraveRunnerObstacle obstacle = other.GetComponent<BraveRunnerObstacle>();
		if (obstacle != null) {
			obstacle.OnHit(this);
		}
	}
}
