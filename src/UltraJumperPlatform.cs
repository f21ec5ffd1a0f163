/*
 * Base class for platforms the player interacts with. Each public OnPlayer entry point does
 * nothing while the platform sleeps and otherwise forwards to a protected virtual hook for
 * subclasses. Setup fetches the AudioSource, which subclasses use for their sounds.
 */
using UnityEngine;

public class UltraJumperPlatform: MonoBehaviour {
	protected bool sleeping;
	protected AudioSource audioSource;

	public virtual void Setup() {
		audioSource = GetComponent<AudioSource>();
	}

	public void OnPlayerLiftOff(UltraJumperPlayerController player) {
		if (sleeping) {
			return;
		}
		PlayerLiftOff(player);
	}

	protected virtual void PlayerLiftOff(UltraJumperPlayerController player) {
	}

	public void OnPlayerLanding(UltraJumperPlayerController player) {
		if (sleeping) {
			return;
		}
		PlayerLanding(player);
	}

	protected virtual void PlayerLanding(UltraJumperPlayerController player) {
	}

	public void OnPlayerNearby(UltraJumperPlayerController player) {
		if (sleeping) {
			return;
		}
		PlayerNearby(player);
	}

	protected virtual void PlayerNearby(UltraJumperPlayerController player) {
	}

	public void OnPlayerFarAway(UltraJumperPlayerController player) {
		if (sleeping) {
			return;
		}
		PlayerFarAway(player);
	}

	protected virtual void PlayerFarAway(UltraJumperPlayerController player) {
	}

	/// <summary>
	/// Here Sleep only sets the flag; subclasses add their own visual changes on top.
	/// </summary>
	public virtual void Sleep(bool sleep) {
		sleeping = sleep;
	}
}
