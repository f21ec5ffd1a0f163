using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One stretch of the track. It scrolls with the playfield; once it has gone by on the left it
/// moves behind the last block and takes the next config from the scene.
/// </summary>
public class BraveRunnerBlockController : MonoBehaviour {

	public float width = 7.5f;
	public float leftLimit = -22.5f;

	[HideInInspector]
	public BraveRunnerBlockConfig config;

	BraveRunnerSceneController scene;
	BraveRunnerObstacle[] obstacles;

	void Awake() {
		scene = Util.FindScene<BraveRunnerSceneController>();
		obstacles = GetComponentsInChildren<BraveRunnerObstacle>(true);
	}

	/// <summary>
	/// Shows one obstacle, one boon and one special, each picked at random among the block's own,
	/// as the config asks, and hides the others.
	/// </summary>
	public void Setup() {
		Show(false, false, config.hasObstacle);
		Show(true, false, config.hasBoon);
		Show(true, true, config.special);
	}

	void Show(bool boon, bool special, bool wanted) {
		List<BraveRunnerObstacle> kind = new List<BraveRunnerObstacle>();
		foreach (BraveRunnerObstacle o in obstacles) {
			if (o.boon == boon && o.special == special) {
				kind.Add(o);
			}
		}
		int pick = wanted ? Util.RandomInt(kind.Count) : -1;
		for (int i = 0; i < kind.Count; i++) {
			kind[i].gameObject.SetActive(i == pick);
		}
	}

	public void OffsetX(float offset) {
		float x = transform.localPosition.x + offset;
		if (x >= leftLimit) {
			Util.SetLocalPosX(transform, x);
			return;
		}
		Util.SetLocalPosX(transform, x + scene.blocks.Length * width);
		scene.SetupBlock(this);
	}
}
