using System;
using UnityEngine;

/// <summary>
/// Tells the scene when the device turns the screen. LockOrientation keeps the screen as it is
/// until the scene ends.
/// </summary>
public class OrientationController : MonoBehaviour {

	public event Action<ScreenOrientation> onOrientationChange;

	private ScreenOrientation orientation;

	void Awake() {
		orientation = Screen.orientation;
	}

	void Update() {
		if (Screen.orientation == orientation) {
			return;
		}
		orientation = Screen.orientation;
		if (onOrientationChange != null) {
			onOrientationChange(orientation);
		}
	}

	public void LockOrientation() {
		SetAutorotation(false);
	}

	void OnDestroy() {
		SetAutorotation(true);
	}

	static void SetAutorotation(bool rotates) {
		Screen.autorotateToPortrait = rotates;
		Screen.autorotateToLandscapeLeft = rotates;
		Screen.autorotateToLandscapeRight = rotates;
	}
}
