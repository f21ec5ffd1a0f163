/*
 * A special boon obstacle that super-jumps a falling player, then stretches upward and springs
 * back.
 */
using UnityEngine;

public class BraveRunnerTrampolineObstacle : BraveRunnerObstacle
{
	void Start()
	{
		boon = true;
		special = true;
	}

    public override void OnHit(BraveRunnerPlayerController player)
    {
		if (player.Falling())
		{
			player.SuperJump();

			LeanTween.scaleY(gameObject, 1.5f, .25f).setEaseInSine();
			LeanTween.scaleY(gameObject, 1f, 1f).setDelay(.25f).setEaseOutElastic();
		}
    }
}
