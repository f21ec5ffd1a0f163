using UnityEngine;

/// <summary>
/// Something on a block that the runner meets: an obstacle costs energy, a boon gives points and
/// energy and is picked up. The block picks which ones to show by boon and special.
/// </summary>
public class BraveRunnerObstacle : MonoBehaviour {

	public bool boon;
	public bool special;

	public virtual void OnHit(BraveRunnerPlayerController player) {
		GameHitDesc hit = new GameHitDesc();
		hit.goodHit = boon;
		hit.boon = boon;
		if (boon) {
			hit.points = 100;
			hit.energyChange = 0.1f;
			// Taken away; the block shows it again when it comes round with a boon.
			gameObject.SetActive(false);
		} else {
			hit.energyChange = -0.25f;
		}
		Util.FindScene<BraveRunnerSceneController>().OnHit(hit);
	}
}
