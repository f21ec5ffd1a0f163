/*
 * A platform that heals a nearby player through a lightning bolt and beam while their energy is
 * below 1. Each heal spends 0.01 of its own charge and moves its color and healing particle rate
 * toward empty, so a full sphere gives 100 heals. Once drained, it acts as if the player were far
 * away. Sleep hides the particles and tints it empty; waking restores the tint for the charge that
 * remains.
 */
using UnityEngine;
using DigitalRuby.LightningBolt;

public class UltraJumperEnergySphere: UltraJumperPlatform {
	LineRenderer beam;
	LightningBoltScript bolt;
	Material material;
	ParticleSystem healing;

	Color fullColor = Util.ColorFromHex(0xFF1256FF);
	Color emptyColor = Util.ColorFromHex(0x85384EFF);
	float charge = 1;

	void Awake() {
		healing = GetComponentInChildren<ParticleSystem>();
		bolt = GetComponentInChildren<LightningBoltScript>();
		beam = GetComponentInChildren<LineRenderer>();
		material = GetComponent<MeshRenderer>().material;
		bolt.enabled = false;
		beam.enabled = false;
	}

	/// <summary>
	/// Runs on every OnPlayerNearby call while the player stays inside the trigger.
	/// </summary>
	protected override void PlayerNearby(UltraJumperPlayerController player) {
		if (player.energy >= 1) {
			return;
		}
		if (charge <= 0) {
			PlayerFarAway(player);
			return;
		}
		bolt.EndObject = player.gameObject;
		bolt.enabled = true;
		beam.enabled = true;
		charge -= 0.01f;
		player.Heal(0.01f);
		// The emission rate falls from 3 at full charge to 0 when empty.
		Util.Emission(healing, charge * 3);
		material.color = Color.Lerp(emptyColor, fullColor, charge);
	}

	/// <summary>
	/// Heal(0) turns off the player's glow along with the bolt and beam.
	/// </summary>
	protected override void PlayerFarAway(UltraJumperPlayerController player) {
		player.Heal(0f);
		bolt.enabled = false;
		beam.enabled = false;
	}

	public override void Sleep(bool sleep) {
		base.Sleep(sleep);
		Util.PlayOrStop(healing, !sleep);
		Color to = sleep ? emptyColor : Color.Lerp(emptyColor, fullColor, charge);
		LeanTween.color(gameObject, to, 0.5f).setEaseInOutSine();
	}
}
