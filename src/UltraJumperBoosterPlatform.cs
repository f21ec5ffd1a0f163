/*
 * A retractable platform that launches a landing player straight up at speed 35 with a sound, and
 * shows its particle column only while it is extended.
 */
using UnityEngine;

public class UltraJumperBoosterPlatform: UltraJumperRetractablePlatform {
	ParticleSystem column;
	public AudioClip boostSound;

	void Awake() {
		column = GetComponentInChildren<ParticleSystem>();
	}

	protected override void PlayerLandedHere(UltraJumperPlayerController player) {
		player.Boost(35);
		audioSource.PlayOneShot(boostSound);
	}

	public override void MoveIn() {
		base.MoveIn();
		column.Stop();
	}

	public override void MoveOut() {
		base.MoveOut();
		column.Play();
	}
}
