using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The device camera as the scene's background, shown in the preview; with a gyroscope the scene
/// camera turns with the device, so the child looks around for the doctor.
/// </summary>
public class ActivatorWebCamTexture : MonoBehaviour {

	public RawImage preview;

	private WebCamTexture camTexture;
	private Camera cam;
	private Quaternion initialRotation;

	public void Setup(bool frontCamera) {
		foreach (WebCamDevice device in WebCamTexture.devices) {
			if (device.isFrontFacing == frontCamera) {
				camTexture = new WebCamTexture(device.name, 1280, 720);
				camTexture.Play();
				preview.texture = camTexture;
				break;
			}
		}

		cam = Camera.main;
		initialRotation = cam.transform.localRotation;
		Input.gyro.enabled = SystemInfo.supportsGyroscope;
	}

	public void Pause() {
		if (camTexture != null) {
			camTexture.Pause();
		}
	}

	public void Stop() {
		if (camTexture != null) {
			camTexture.Stop();
		}
	}

	void Update() {
		if (cam != null && Input.gyro.enabled) {
			cam.transform.localRotation = initialRotation * Util.GyroToUnity(Input.gyro.attitude);
		}
	}

	void OnDestroy() {
		Stop();
	}
}
