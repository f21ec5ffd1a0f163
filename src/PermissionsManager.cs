using UnityEngine;
using UnityEngine.Android;

/// <summary>
/// Asks for the camera when the device has not granted it: a dialog tells the player why the
/// camera is needed, and its confirm button asks the device again.
/// </summary>
public class PermissionsManager : MonoBehaviour {
	public AlertDialogController dialog;
	public float dialogDelay = 1f;

	protected void ShowDialogDelayed() {
		Invoke("ShowDialog", dialogDelay);
	}

	private void ShowDialog() {
		// AR failed for another reason: there is nothing to ask
		if (Permission.HasUserAuthorizedPermission(Permission.Camera)) {
			return;
		}
		dialog.messageRes = "permission_camera";
		dialog.confirmable = true;
		dialog.Setup();
		dialog.Appear();
	}

	public void RequestPermission() {
		dialog.Disappear();
		Permission.RequestUserPermission(Permission.Camera);
	}
}
