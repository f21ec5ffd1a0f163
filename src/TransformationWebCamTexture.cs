/*
 * Shows a live webcam preview in a RawImage. Start picks a camera on the side stored in
 * GameController and flips to the other side when none matches. Update rotates, fits and mirrors
 * the preview to the feed every frame. CapturePhoto pauses the feed and stores a copy of the
 * current frame, with its mirroring and rotation, in GameController.
 */
using UnityEngine;
using UnityEngine.UI;

public class TransformationWebCamTexture : MonoBehaviour, ITransformationCam {

	private Vector2 previewSize;
	private Vector2 viewportSize;
	private Vector2 fillSize;
	private Vector2 viewportOffset;

	public RawImage preview;
	public Transform faceOverlay;
	public AspectRatioFitter fitter;

	private WebCamTexture camTexture;
	private WebCamDevice camDevice;
	private Vector3 rotation;
	private Vector3 scale = Vector3.one;
	private Rect defaultRect = new Rect(0f, 0f, 1f, 1f);
	/// <summary>
	/// A UV rect with y origin 1 and height -1 draws the texture upside down, which undoes a
	/// vertically mirrored feed.
	/// </summary>
	private Rect fixedRect = new Rect(0f, 1f, 1f, -1f);

	void Start() {
		preview.color = Color.white;
		SelectCamera();
	}

	private void SelectCamera() {
		foreach (WebCamDevice camera in WebCamTexture.devices) {
			if (camera.isFrontFacing == GameController.instance.transformationFrontCamera) {
				// The previous camera texture is destroyed before a new one is made, so switching
				// sides does not keep the old one alive.
				DestroyImmediate(camTexture);
				// 800 by 600 is only a requested size; the device may deliver a different one, and
				// Update reads the real width and height.
				camTexture = new WebCamTexture(camera.name, 800, 600);
				camTexture.filterMode = FilterMode.Trilinear;
                camTexture.Play();
				camDevice = camera;
				preview.texture = camTexture;
				preview.material.mainTexture = camTexture;
				break;
			}
		}
		// With no device on the chosen side and no texture yet, the other side is chosen.
		if (camTexture == null && WebCamTexture.devices.Length > 0) {
			// At least one device exists, and every device faces one side or the other, so after
			// this flip the next pass finds a match and the recursion stops.
			SwitchCamera();
		}
	}

	public void SwitchCamera() {
		GameController.instance.transformationFrontCamera = !GameController.instance.transformationFrontCamera;
		SelectCamera();
	}

    public void CapturePhoto() {
		// Pausing first freezes the preview on the frame that is copied.
		camTexture.Pause();
        // Save photo and orientation
        Texture2D shot = new Texture2D(camTexture.width, camTexture.height, TextureFormat.RGB24, false);
        // The pixels are copied into a separate texture, so the stored picture does not change
        // when the feed resumes or stops.
        shot.SetPixels32(camTexture.GetPixels32());
        shot.Apply();
		GameController.instance.transformationPicture = shot;
        GameController.instance.transformationMirrored = camDevice.isFrontFacing;
        // The feed's rotation angle is stored with its sign flipped.
        GameController.instance.transformationRotation = -camTexture.videoRotationAngle;
    }

    // Called when screen orientation changes
    public void UpdateScreenOrientation(ScreenOrientation orientation) {
    }

	void Update() {
		// Make sure frame is ready
		if (camTexture.width < 100) {
			Debug.Log("Still waiting another frame for correct info...");
			return;
		}

		if (!camTexture.isPlaying) {
		    return;
		}

		// Handle portrait orientation
		rotation.z = camDevice.isFrontFacing ? 
			camTexture.videoRotationAngle : 
			-camTexture.videoRotationAngle;
		preview.rectTransform.localEulerAngles = rotation;

		// Handle view mirroring
		fitter.aspectRatio = (float)camTexture.width / camTexture.height;
		preview.uvRect = camTexture.videoVerticallyMirrored ? fixedRect : defaultRect;
		// A scale of -1 mirrors the front camera's preview horizontally.
		scale.x = camDevice.isFrontFacing ? 
			-1 : 
			1;
		preview.transform.localScale = scale;
	}

	void OnDestroy() {
		if (camTexture != null) {
			camTexture.Stop();
			Destroy(camTexture);
		}
	}

}
