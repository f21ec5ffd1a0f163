/*
 * Keeps the background at the player's height plus an offset that slides from 80 down to -30 as
 * progress goes from 0 to 1.
 */
using UnityEngine;

public class UltraJumperBackgroundController: MonoBehaviour {
	public UltraJumperPlayerController player;

	const float offsetAtBottom = 80;
	const float offsetAtTop = -30;
	float velocity;
	UltraJumperSceneController scene;

	void Awake() {
		scene = Util.FindScene<UltraJumperSceneController>();
	}

	void Update() {
		float playerHeight = player.transform.position.y;
		playerHeight += Mathf.Lerp(offsetAtBottom, offsetAtTop, scene.progress);
		// While playing it snaps to the target every frame; otherwise it eases there with a
		// smoothing time of 0.75 seconds.
		if (!scene.playing) {
			playerHeight = Mathf.SmoothDamp(transform.position.y, playerHeight, ref velocity, 0.75f);
		}
		transform.position = Vector3.up * playerHeight;
	}
}
