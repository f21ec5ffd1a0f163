/*
 * A landable platform that fully refuels the player on every landing and rises with play. Each
 * physics step it eases toward targetLayer's height with a smoothing time of about a second, and
 * TeleportUp jumps it to a layer at once. Neither ever moves it down.
 */
using UnityEngine;

public class UltraJumperSafetyPlatform: UltraJumperLandablePlatform {
	public float targetLayer;
	float velocity;

	protected override float refillAmount { get { return 1; } }
	protected override float refillTo { get { return 1; } }

	public void TeleportUp(int layer) {
		float target = layer * UltraJumperTreeController.layerHeight;
		if (target > transform.position.y) {
			Util.SetLocalPosY(transform, target);
		}
	}

	void FixedUpdate() {
		float target = targetLayer * UltraJumperTreeController.layerHeight;
		if (target > transform.position.y) {
			Util.SetLocalPosY(transform, Mathf.SmoothDamp(transform.position.y, target, ref velocity, 1));
		}
	}
}
