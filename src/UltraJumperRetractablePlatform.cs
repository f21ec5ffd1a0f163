/*
 * A landable platform that slides along local z between an extended depth and a retracted depth
 * with 0.4-second tweens. It extends when a nearby player is more than 0.5 above it or moves away,
 * retracts while a nearby player is lower, and stays retracted while asleep. The player reads the
 * retracted flag to skip the landing animation.
 */
using UnityEngine;

public class UltraJumperRetractablePlatform: UltraJumperLandablePlatform {
	public bool retracted;
	public bool startRetracted;

	const float zIn = -16;
	const float zOut = -22;

	public override void Setup() {
		base.Setup();
		// Forces the retracted state first, so MoveOut's guard passes and the tween starts from
		// the retracted depth.
		retracted = true;
		Util.SetLocalPosZ(transform, zIn);
		if (!startRetracted) {
			MoveOut();
		}
	}

	/// <summary>
	/// Cancels any running tween on the object first, so a move in and a move out never fight each
	/// other.
	/// </summary>
	public virtual void MoveIn() {
		if (!retracted) {
			LeanTween.cancel(gameObject);
			LeanTween.moveLocalZ(gameObject, zIn, 0.4f).setEaseOutExpo();
			retracted = true;
		}
	}

	public virtual void MoveOut() {
		if (retracted) {
			LeanTween.cancel(gameObject);
			LeanTween.moveLocalZ(gameObject, zOut, 0.4f).setEaseInExpo();
			retracted = false;
		}
	}

	protected override void PlayerNearby(UltraJumperPlayerController player) {
		bool comingUp = player.transform.position.y - 0.5f > transform.position.y;
		if (comingUp) {
			MoveOut();
		} else {
			MoveIn();
		}
	}

	protected override void PlayerFarAway(UltraJumperPlayerController player) {
		MoveOut();
	}

	public override void Sleep(bool sleep) {
		base.Sleep(sleep);
		if (sleep) {
			MoveIn();
		} else {
			MoveOut();
		}
	}
}
