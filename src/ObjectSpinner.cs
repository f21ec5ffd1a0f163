using UnityEngine;

/// <summary>
/// Turns the object about an axis while animating.
/// </summary>
public class ObjectSpinner : MonoBehaviour, ModelAnimator {

	public Vector3 axis = Vector3.up;
	public float degreesPerSecond = 90f;

	private bool spinning;

	public void StartAnimation() {
		spinning = true;
	}

	public void StopAnimation() {
		spinning = false;
	}

	void Update() {
		if (spinning) {
			transform.Rotate(axis, degreesPerSecond * Time.deltaTime);
		}
	}
}
