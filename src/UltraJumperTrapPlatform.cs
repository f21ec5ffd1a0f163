using UnityEngine;

public class UltraJumperTrapPlatform : UltraJumperRetractablePlatform
{
	/// <summary>
	/// Traps never refill energy.
	/// </summary>
	protected override float refillAmount { get { return 0f; } }
	protected override float refillTo { get { return 0f; } }

	protected override void PlayerNearby(UltraJumperPlayerController player)
	{
		// True when the player is more than half a unit above the platform; then it retracts.
		bool playerIsAbove = player.transform.position.y - 0.5f > transform.position.y;

		if (playerIsAbove)
			MoveIn();
		else
			MoveOut();
	}

	protected override void PlayerFarAway(UltraJumperPlayerController player)
	{
		MoveOut();
	}
}
