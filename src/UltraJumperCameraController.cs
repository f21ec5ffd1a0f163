/*
 * Raises the camera from 0 to 7 local units on a sine curve as the player's vertical speed goes
 * from -30 to 30, and smooths the movement.
 */
using UnityEngine;

public class UltraJumperCameraController: MonoBehaviour {
	public UltraJumperPlayerController player;
	float velocity;

	void Update() {
		// Maps the speed, clamped to ±30, onto 0..1. Zero speed gives 0.5, which puts the target
		// at about 4.95.
		float x = (1 + Mathf.Clamp(player.velocity / 30, -1, 1)) / 2;
		float target = Mathf.Sin(x * Mathf.PI / 2) * 7;
		float y = Mathf.SmoothDamp(transform.localPosition.y, target, ref velocity, 0.5f);
		Util.SetLocalPosY(transform, y);
	}
}
