/*
 * Turns a compass smoothly toward a target point every frame while its first child star spins.
 * SetVisible scales the compass in or out, and hiding also resets the target.
 */
using UnityEngine;

public class MagicCompassController : MonoBehaviour
{
	public Vector3 target;

	private Transform star;
	private bool wasVisible;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		Setup();

		star = transform.GetChild(0);

		SetVisible(true);
	}

	public void Setup()
	{
		target = new Vector3(0, 0, 10);
	}

	private void Update()
	{
		Quaternion wantedRotation = Quaternion.LookRotation(target - transform.position);
		// Using Time.deltaTime as the interpolation fraction closes part of the remaining angle
		// each frame, so the turn eases out rather than moving at a constant speed.
		transform.rotation = Quaternion.Slerp(transform.rotation, wantedRotation, Time.deltaTime);

		// Spins the star 10 degrees per second; it must exist as child 0.
		star.Rotate(-Vector3.forward, 10 * Time.deltaTime);
	}

	public void SetVisible(bool visible)
	{
		// wasVisible starts false, so Start's SetVisible(true) runs the scale-in, while repeated
		// calls with the same value do nothing.
		if (visible == wasVisible) {
			return;
		}

		wasVisible = visible;
		if (visible) {
			LeanTween
				.scale(gameObject, Vector3.one, 1)
				.setEaseOutBack();
		} else {
			LeanTween
				.scale(gameObject, Vector3.zero, 1)
				.setEaseInBack();

			Setup();
		}
	}
}
