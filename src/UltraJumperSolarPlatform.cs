/*
 * Makes a panel platform that the player switches on by landing on it the first time. The landing
 * tells the player, plays the repair sound, swaps in the lit texture and stops the sparkles.
 * Sparkles play only while the platform is out and not yet landed on. Its refill values override
 * the base class.
 */
using UnityEngine;

public class UltraJumperSolarPlatform : UltraJumperRetractablePlatform
{
	public Texture turnedOn;
	ParticleSystem sparkles;
	public AudioClip repairSound;

	void Awake()
	{
		sparkles = GetComponentInChildren<ParticleSystem>();
	}

	protected override float refillAmount { get { return 1.0f; } }
	protected override float refillTo { get { return 0.7f; } }

	protected override void PlayerLandedHere(UltraJumperPlayerController player)
	{
		if (!landed)
		{
			player.TurnOnPanel();
			audioSource.PlayOneShot(repairSound);
			GetComponent<MeshRenderer>().material.mainTexture = turnedOn;
			sparkles.Stop();
		}
	}

	public override void MoveIn()
	{
		base.MoveIn();
		sparkles.Stop();
	}

	public override void MoveOut()
	{
		base.MoveOut();
		// Restart sparkles only on an unvisited panel, so a switched-on panel stays dark.
		if (!landed)
		{
			sparkles.Play();
		}
	}
}
