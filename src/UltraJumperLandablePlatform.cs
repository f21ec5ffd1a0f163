/*
 * Refuels the player on landing. The first landing on a platform adds refillAmount; later landings
 * only top the fuel up to refillTo. A sound then plays, and subclasses react through
 * PlayerLandedHere. A sleeping platform ignores landings.
 */
using UnityEngine;

public class UltraJumperLandablePlatform: UltraJumperPlatform {
	public AudioClip refillSound;

	protected bool landed;

	protected virtual float refillAmount { get { return 0.4f; } }
	protected virtual float refillTo { get { return 0.4f; } }

	public void OnPlayerLandedHere(UltraJumperPlayerController player) {
		if (sleeping) {
			return;
		}
		// Through RefillTo, a repeat landing never lowers fuel that is already above refillTo.
		if (landed) {
			player.RefillTo(refillTo);
		} else {
			player.RefillFuel(refillAmount);
		}
		if (refillSound) {
			audioSource.PlayOneShot(refillSound);
		}
		PlayerLandedHere(player);
		landed = true;
	}

	protected virtual void PlayerLandedHere(UltraJumperPlayerController player) {
	}
}
