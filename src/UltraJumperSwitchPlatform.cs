/*
 * Makes a platform that toggles between retracted and extended each time the player lifts off.
 * Each instance randomly becomes the alt variant, with the alt texture. Its state is derived from
 * alt XOR a static flag that the tree flips on every lift-off, so alt and normal platforms stay
 * opposite to each other.
 */
using UnityEngine;

public class UltraJumperSwitchPlatform : UltraJumperRetractablePlatform
{
	public Texture altTexture;
	bool alt;

	public override void Setup()
	{
		alt = Util.RandomBool();
		if (alt)
			GetComponent<MeshRenderer>().material.mainTexture = altTexture;

		// Example: alt true and flag false gives startRetracted true, while a normal platform in
		// the same moment starts out.
		startRetracted = alt ^ UltraJumperTreeController.switchPlatformsAltRetracted;

		base.Setup();
	}

	protected override void PlayerLiftOff(UltraJumperPlayerController player)
	{
		if (retracted)
			MoveOut();
		else
			MoveIn();
	}

	public override void Sleep(bool sleep)
	{
		base.Sleep(sleep);

		if (sleep)
			MoveIn();
		else
		{
			// This parses as (!alt) ^ flag and is true exactly when alt equals the flag, which is
			// when startRetracted would be false, so a woken platform extends only if its variant
			// should be out.
			if (!alt ^ UltraJumperTreeController.switchPlatformsAltRetracted)
				MoveOut();
		}
	}

	/// <summary>
	/// These empty overrides make the platform ignore player proximity, so it reacts only to
	/// lift-off and sleep.
	/// </summary>
	protected override void PlayerNearby(UltraJumperPlayerController player)
	{}

	protected override void PlayerFarAway(UltraJumperPlayerController player)
	{}
}
