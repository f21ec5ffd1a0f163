/*
 * A hazard cloud that pulses its color between its own tint and grey and flips its shock sprite
 * every 0.2 seconds. Any player touching it gets an ailment and loses energy through the scene's
 * OnHit: 0.1 on entry as a normal hit, then 0.01 per physics update while the overlap lasts,
 * reported as recurring.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class LunettaCourseShockCloud: MonoBehaviour {
	public SpriteRenderer shock;

	LunettaCourseSceneController scene;

	void Awake() {
		scene = Util.FindScene<LunettaCourseSceneController>();
	}

	void Start() {
		// The tween ping-pongs the tint over one second per leg, indefinitely.
		LeanTween.color(gameObject, new Color(0.75f, 0.75f, 0.75f), 1).setEaseInOutSine().setLoopPingPong();
		Util.RunCoroutine(FlipShock(), gameObject);
	}

	IEnumerator<float> FlipShock() {
		while (true) {
			yield return Timing.WaitForSeconds(0.2f);
			shock.flipY = !shock.flipY;
		}
	}

	void OnTriggerStay2D(Collider2D other) {
		Hit(other, 0.01f, true);
	}

	void OnTriggerEnter2D(Collider2D other) {
		Hit(other, 0.1f, false);
	}

	/// <summary>
	/// Colliders with no player component are ignored.
	/// </summary>
	void Hit(Collider2D other, float damage, bool recurring) {
		LunettaCoursePlayerController player = other.GetComponent<LunettaCoursePlayerController>();
		if (player != null) {
			player.GetAilment();
			GameHitDesc hit = new GameHitDesc();
			hit.position = player.transform.position;
			hit.energyChange = -damage;
			hit.recurring = recurring;
			scene.OnHit(hit);
		}
	}
}
