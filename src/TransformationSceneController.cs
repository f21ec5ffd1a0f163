/*
 * Drives the photo-capture scene. On Start it picks the hero's mask sprite and restyles the panel
 * for 4:3 screens. It then lays out the buttons, camera size, preview frame and particle
 * foreground for the current orientation, and repeats that layout whenever the
 * OrientationController reports a change. Taking a picture disables input, locks orientation,
 * plays particles and a delayed sound, and asks the device camera to capture. Two seconds later it
 * fades to the edit scene. The screen is kept awake while the component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class TransformationSceneController : SceneController
{
	/// <summary>
	/// Width-to-height ratios for the preview frame: 3:4 when upright and 4:3 when sideways.
	/// </summary>
	public const float picRatioPortrait = 0.75f;
	public const float picRatioLandscape = 4 / 3f;

	public Transform foreground;
	public SpriteRenderer mask;
	public RectTransform previewFrame;
	public AspectRatioFitter previewFrameFitter;
	public RectTransform panel;
	public Button backButton;
	public Button optButton;

	private ITransformationCam deviceCam;
	private Camera cam;

	void Awake()
	{
		cam = Camera.main;
		deviceCam = GetComponent<TransformationWebCamTexture>();
	}

	void Start()
	{
		InitScene();
		prevScene = Util.PrevStudioScene();

		SelectMask();
		SetupPanel();

		AdaptGuiToOrientation(Screen.orientation);
		GetComponent<OrientationController>().onOrientationChange += AdaptGuiToOrientation;
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		return null; // no tutorial
	}

	private void AdaptGuiToOrientation(ScreenOrientation orientation)
	{
		deviceCam.UpdateScreenOrientation(orientation);

		bool areTransparentDeviceBounds = Util.ScreenHas43Aspect();
		// This equals worldWidth/8, half the width minus three eighths. On screens that are not
		// 4:3, the foreground shifts by this amount along the orientation's long axis; on 4:3
		// screens it stays centred.
		float offset = Constants.worldWidth / 2 - Constants.worldWidth * 3 / 8;
		float areaBoundOffset = areTransparentDeviceBounds ? 0 : offset;
		switch (orientation)
		{
			case ScreenOrientation.Portrait:
				// Dividing by the portrait aspect (below 1) makes the visible world width
				// 2*orthoSize, the same as the height shown in landscape.
				cam.orthographicSize = Constants.orthoSize / cam.aspect;
				AdaptButton(backButton, Vector2.up);
				AdaptButton(optButton, Vector2.one);
				AdaptPreview(Vector2.up, AspectRatioFitter.AspectMode.WidthControlsHeight, picRatioPortrait);
				AdaptForeground(new Vector2(0, areaBoundOffset), areTransparentDeviceBounds ? 14 : 10);
				AdaptPanel(new Vector2(1f/2f, 0), -90);
				break;
			case ScreenOrientation.LandscapeRight:
				cam.orthographicSize = Constants.orthoSize;
				AdaptButton(backButton, Vector2.one);
				AdaptButton(optButton, Vector2.right);
				AdaptPreview(Vector2.right, AspectRatioFitter.AspectMode.HeightControlsWidth, picRatioLandscape);
				AdaptForeground(new Vector2(areaBoundOffset, 0), 20);
				AdaptPanel(new Vector2(0, 1f/2f), 180);
				break;
			case ScreenOrientation.LandscapeLeft:
			// Any orientation not listed above falls back to the LandscapeLeft layout.
			default:
				cam.orthographicSize = Constants.orthoSize;
				AdaptButton(backButton, Vector2.up);
				AdaptButton(optButton, Vector2.zero);
				AdaptPreview(Vector2.zero, AspectRatioFitter.AspectMode.HeightControlsWidth, picRatioLandscape);
				AdaptForeground(new Vector2(-areaBoundOffset, 0), 20);
				AdaptPanel(new Vector2(1, 1f/2f), 0);
				break;
		}
	}

	private void AdaptButton(Button button, Vector2 anchor)
	{
		RectTransform t = button.GetComponent<RectTransform>();
		t.anchorMin = t.anchorMax = anchor;
		// Insets the button 50 units from its anchor corner toward the centre. Anchor (0,1) gives
		// (1,-1)*50 = (50,-50), and anchor (1,1) gives (-50,-50).
		t.anchoredPosition = (Vector2.one - anchor * 2) * 50;
	}

	private void AdaptPreview(Vector2 pivot, AspectRatioFitter.AspectMode aspectMode, float aspect)
	{
		previewFrame.pivot = pivot;
		previewFrameFitter.aspectMode = aspectMode;
		// Resets the frame to its anchors' size, so the fitter starts from the same rect in every
		// orientation before applying the new ratio around the new pivot.
		previewFrame.offsetMin = previewFrame.offsetMax = Vector2.zero;
		previewFrameFitter.aspectRatio = aspect;
	}

	private void AdaptForeground(Vector2 position, float particlesScale)
	{
		foreground.position = position;
		foreach (ParticleSystem ps in foreground.GetComponents<ParticleSystem>())
		{
			ps.transform.localScale = Vector3.one * particlesScale;
		}
	}

	private void AdaptPanel(Vector2 anchor, float rotationZ)
	{
		panel.anchorMin = anchor;
		panel.anchorMax = anchor;

		Vector3 eulerAngles = new Vector3(0, 0, rotationZ);
		panel.localEulerAngles = eulerAngles;
		foreach (Transform button in panel)
		{
			// Each child gets the opposite rotation, so the buttons stay upright on screen while
			// the panel turns. For example, a panel at 180 degrees gets buttons at -180.
			button.localEulerAngles = -eulerAngles;
		}
	}

	private void SetupPanel()
	{
		bool areTransparentDeviceBounds = Util.ScreenHas43Aspect();
		if (areTransparentDeviceBounds)
		{
			panel.GetComponent<Image>().enabled = false;
			// On 4:3 screens the panel drops its background image and shrinks to 0.75 of its size.
			panel.localScale = Vector3.one * TransformationSceneController.picRatioPortrait;
		}
	}

	private void SelectMask()
	{
		AssetsIndexController assetsIndex = Util.FindAssetsIndex();
		Heroes hero = GameController.instance.hero;

		mask.sprite = assetsIndex.GetSprite("mask_" + HeroesMethods.Name(hero));

		Vector3 pos = mask.transform.localPosition;
		// The hero's offset is multiplied by the mask's x scale, so offset 2 at scale 0.5 gives y
		// = 1. The x and z positions are kept.
		pos.y = HeroesMethods.MaskOffsetY(hero) * mask.transform.localScale.x;
		mask.transform.localPosition = pos;
	}

	public void TakePicture()
	{
		// Input and orientation are frozen first, so the layout and buttons cannot change during
		// the capture and the two-second effect. None of them are restored here because Poof
		// leaves the scene.
		panel.GetComponent<CanvasGroup>().interactable = false;
		GetComponent<AudioSource>().PlayDelayed(0.5f);
		GetComponent<OrientationController>().LockOrientation();
		foreach (ParticleSystem r in foreground.GetComponentsInChildren<ParticleSystem>())
		{
			r.Play();
		}
		backButton.interactable = false;
		optButton.interactable = false;

		deviceCam.CapturePhoto();

		Util.RunCoroutine(Poof(), gameObject);
	}

	public void SwitchCamera()
	{
		deviceCam.SwitchCamera();
	}

	/// <summary>
	/// Waits two seconds after the capture request so the particles and the delayed sound can play,
	/// then fades to the edit scene.
	/// </summary>
	IEnumerator<float> Poof()
	{
		yield return MovementEffects.Timing.WaitForSeconds(2.0f);
		FadeToScene(Scenes.TransformationEdit);
	}

	public void GoToGallery()
	{
		// Records that going back from the gallery should return to this scene.
		GameController.instance.forceBackFrom = Scenes.Gallery;
		GameController.instance.forceBackTo = scene;
		FadeToScene(Scenes.Gallery);
	}

	void OnEnable()
	{
		// Keeps the display from dimming while the camera preview is open. OnDisable hands control
		// back to the system setting.
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}

	void OnDisable()
	{
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
	}
}
