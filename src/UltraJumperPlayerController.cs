/*
 * Physics control for the jumping player. Each FixedUpdate reads touches on the left and right
 * halves of the screen as thrusters, spends fuel, pushes and twists the rigidbody, turns the
 * sprite to match the spin and scores each new tree layer reached. Energy and fuel live on the
 * scene controller and are reached through properties. Hard collisions cost energy. Landing on a
 * landable platform stops the body, refuels through the platform and starts a rest that must end
 * before the next lift-off from the ground.
 */
using UnityEngine;
using Lean.Touch;

public class UltraJumperPlayerController: MonoBehaviour {
	Rigidbody body;
	public ParticleSystem[] boosters;
	public ParticleSystem stars;
	AudioSource boosterAudio;
	AudioSource playerAudio;
	bool thrustLeft;
	bool thrustRight;
	Animator anim;
	Transform hero;
	bool resting;
	bool grounded;
	bool liftOffReady;

	public int topLayerReached;
	public UltraJumperTreeController tree;
	UltraJumperSceneController scene;
	public GameObject glow;

	public float energy {
		get {
			return scene.energy;
		} set {
			scene.energy = value;
		}
	}
	public float velocity {
		get {
			return body.velocity.y;
		}
	}
	public float fuel {
		get {
			return scene.power;
		} set {
			scene.power = value;
		}
	}

	/// <summary>
	/// Expects at least two AudioSources: the first loops the booster sound, the second plays the
	/// impact sound.
	/// </summary>
	void Awake() {
		AudioSource[] sources = GetComponents<AudioSource>();
		boosterAudio = sources[0];
		playerAudio = sources[1];
		body = GetComponent<Rigidbody>();
		anim = GetComponentInChildren<Animator>();
		hero = anim.transform;
		scene = Util.FindScene<UltraJumperSceneController>();
	}

	void Start() {
		Vector3 com = body.centerOfMass;
		com.z = -transform.position.z;
		body.centerOfMass = com;
		Reset();
	}

	public void Reset() {
		glow.SetActive(false);
		// Starts grounded and ready, so the first lift-off needs no landing, and sets -1 so the
		// first layer checked scores.
		grounded = liftOffReady = true;
		topLayerReached = -1;
	}

	void UpdateThrustInput() {
		var fingers = LeanTouch.GetFingers(true);
		thrustLeft = false;
		thrustRight = false;
		foreach (var finger in fingers) {
			// Fingers on both halves fire both thrusters; a finger exactly on the center line
			// counts as right.
			bool isLeft = finger.ScreenPosition.x < Screen.width / 2;
			thrustLeft |= isLeft;
			thrustRight |= !isLeft;
		}
	}

	/// <summary>
	/// Particles start or stop only when input changes, so a held thruster does not restart its
	/// emission every step.
	/// </summary>
	void UpdateBoosters(bool wasThrustingLeft, bool wasThrustingRight) {
		if (wasThrustingLeft && !thrustLeft) {
			boosters[0].Stop();
		} else if (!wasThrustingLeft && thrustLeft) {
			boosters[0].Play();
		}

		if (wasThrustingRight && !thrustRight) {
			boosters[1].Stop();
		} else if (!wasThrustingRight && thrustRight) {
			boosters[1].Play();
		}
	}

	void FixedUpdate() {
		bool wasThrustingLeft = thrustLeft;
		bool wasThrustingRight = thrustRight;

		// Thrust needs fuel and either flight or a finished rest, which blocks lift-off while the
		// player is still resting on a platform.
		bool canThrust = (liftOffReady || !grounded) && fuel > 0;

		if (scene.playing && canThrust) {
			UpdateThrustInput();
		} else {
			thrustLeft = thrustRight = false;
		}

		UpdateBoosters(wasThrustingLeft, wasThrustingRight);

		float upForce = 0;
		// A thrust from the ground costs 0.1 fuel and launches at speed 20; Boost clears grounded,
		// so this happens once per lift-off.
		if (grounded) {
			if (thrustLeft || thrustRight) {
				fuel -= 0.1f;
				Boost(20);
			}
		}
		// Both thrusters push 15 and one pushes 10, and the tip values cancel when both fire, so
		// there is no spin.
		if (thrustLeft && thrustRight) {
			upForce += 15;
		} else if (thrustLeft || thrustRight) {
			upForce += 10;
		}
		float tip = 0;
		if (thrustLeft) {
			// At Unity's default 0.02-second fixed step, one thruster burns 0.2 fuel per second.
			fuel -= 0.004f;
			tip -= 1;
		}
		if (thrustRight) {
			fuel -= 0.004f;
			tip += 1;
		}

		EmitBoosterSound(thrustLeft || thrustRight);

		body.AddForce(transform.up * upForce);
		body.AddTorque(transform.up * tip * 300);

		anim.SetFloat("Velocity", body.velocity.y);
		if (grounded) {
			anim.SetBool("Land", resting);
		}

		// The sprite mirrors only when spin passes ±0.1 in the direction opposite to where it
		// currently faces.
		bool spinningClockwise = body.angularVelocity.y > 0.1f;
		bool spinningCounterclockwise = body.angularVelocity.y < -0.1f;
		Vector3 flip = hero.transform.localScale;
		
		if ((spinningClockwise && flip.x < 0) || (spinningCounterclockwise && flip.x > 0)) {
			flip.x = -flip.x;
		}
		hero.transform.localScale = flip;

		if (scene.playing) {
			int layer = UltraJumperTreeController.HeightToLayer(transform);
			if (layer > topLayerReached) {
				topLayerReached = layer;
				scene.score += UltraJumperSceneController.layerPoints;
				tree.NewLayerReached();
			}
		}

		// Progress makes the body heavier and removes drag. At 0, mass is 0.5, drag 0.5 and
		// angular drag 1; at 1 they are 0.7, 0 and 0.25.
		body.mass = Mathf.Lerp(0.5f, 0.7f, scene.progress);
		body.drag = Mathf.Lerp(0.5f, 0f, scene.progress);
		body.angularDrag = Mathf.Lerp(1f, 0.25f, scene.progress);
	}

	void EmitBoosterSound(bool emit) {
		if (emit) {
			if (!boosterAudio.isPlaying) {
				boosterAudio.Play();
			}
		} else {
			if (boosterAudio.isPlaying) {
				boosterAudio.Stop();
			}
		}
	}

	void OnCollisionEnter(Collision coll) {
		if (!scene.playing) {
			return;
		}

		// Impact combines vertical relative speed with ten times the spin. Energy is lost at
		// (impact − 15) / 10, clamped to 0..1: an impact of 20 costs 0.5, and 25 or more costs all
		// of it.
		float speedThreshold = 15;
		float impact = coll.relativeVelocity.y + body.angularVelocity.y * 10;
		impact = Mathf.Abs(impact);
		float energyLost = Mathf.Clamp01((impact - speedThreshold) / 10);
		if (energyLost > 0) {
			energy -= energyLost;
			stars.Play();
			playerAudio.Play();
			Handheld.Vibrate();
			scene.ShowPlusOne(false, 0, transform.position);
		}

		var refillPlatform = coll.gameObject.GetComponent<UltraJumperLandablePlatform>();

		// A collider whose position is above the body, such as a platform hit from below, leaves
		// the player airborne.
		grounded = coll.transform.position.y < body.position.y;

		if (refillPlatform != null && grounded) {
			body.velocity = Vector3.zero;
			body.angularVelocity = Vector3.zero;
			refillPlatform.OnPlayerLandedHere(this);
			tree.OnPlayerLanding();
			// A booster platform has already relaunched the player, so it needs no rest. On other
			// platforms the rest lasts energyLost + 0.1 seconds, so a landing that cost 0.5 energy
			// blocks lift-off for 0.6 seconds.
			float timeoutOffset = refillPlatform is UltraJumperBoosterPlatform ? 0 : energyLost + 0.1f;
			Rest(timeoutOffset);
		}
	}

	/// <summary>
	/// Replaces the velocity outright rather than adding to it, and disarms lift-off until the next
	/// landing and rest.
	/// </summary>
	public void Boost(float amount) {
		body.velocity = transform.up * amount;
		grounded = false;
		liftOffReady = false;
		tree.OnPlayerLiftOff();
	}

	/// <summary>
	/// A zero duration ends the rest at once; otherwise EndResting is invoked by name later.
	/// </summary>
	public void Rest(float duration) {
		resting = true;
		if (duration == 0) {
			EndResting();
		} else {
			Invoke("EndResting", duration);
		}
	}

	/// <summary>
	/// Lift-off is armed only if the player is still on the ground when the rest ends.
	/// </summary>
	void EndResting() {
		resting = false;
		if (grounded) {
			liftOffReady = true;
		}
	}

	public void TurnOnPanel() {
		scene.score += UltraJumperSceneController.panelPoints;
		scene.ShowPlusOne(true, UltraJumperSceneController.panelPoints, transform.position);
	}

	/// <summary>
	/// The glow stays on only while the heal amount is positive, so Heal(0) turns it off.
	/// </summary>
	public void Heal(float amount) {
		energy += amount;
		glow.SetActive(amount > 0);
	}

	public void RefillFuel(float amount) {
		RefillTo(fuel + amount);
	}

	/// <summary>
	/// Never lowers fuel and caps it at 1. For example, fuel 0.7 with a target of 0.4 stays at 0.7.
	/// </summary>
	public void RefillTo(float to) {
		fuel = Mathf.Clamp(to, fuel, 1);
	}

	void OnTriggerEnter(Collider other) {
		if (!scene.playing) {
			return;
		}
		var refillPlatform = other.GetComponent<UltraJumperLandablePlatform>();
		if (refillPlatform != null) {
			// True when the body is more than 0.5 above the platform; the landing animation then
			// starts unless the platform is retracted.
			bool goingDown = body.position.y - 0.5f > other.transform.position.y;
			if (goingDown) {
				bool retracted = refillPlatform is UltraJumperRetractablePlatform && ((UltraJumperRetractablePlatform)refillPlatform).retracted;
				if (!retracted) {
					anim.SetBool("Land", true);
				}
			}
		}
	}

	void OnTriggerStay(Collider other) {
		if (!scene.playing) {
			return;
		}
		var refillPlatform = other.GetComponent<UltraJumperPlatform>();
		if (refillPlatform != null) {
			refillPlatform.OnPlayerNearby(this);
		}
	}

	void OnTriggerExit(Collider other) {
		if (!scene.playing) {
			return;
		}
		// Leaving any trigger clears the landing animation flag.
		anim.SetBool("Land", false);
		var refillPlatform = other.GetComponent<UltraJumperPlatform>();
		if (refillPlatform != null) {
			refillPlatform.OnPlayerFarAway(this);
		}
	}
}
