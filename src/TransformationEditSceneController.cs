/*
 * Lets the user place the hero's mask and other overlays on a photo and saves the result as a JPG.
 * Start turns the stored picture into a sprite, rotates it, zooms the camera to fill the view,
 * derives the world bounds and adds the default mask, placed on the detected face when one exists.
 * A touch selects an overlay, and Update applies drag, pinch and twist to the selection each
 * frame. SavePicture zooms to the picture's height, shows the logo and sets a flag that LateUpdate
 * consumes to render, encode and write the image before fading to the gallery.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Lean.Touch;
using System.IO;

public class TransformationEditSceneController : SceneController
{
    public SpriteRenderer picture;
    public PictureOverlayController overlayPrefab;
    public Transform addonsButton;
    private PictureOverlayController selectedOverlay;
    private Camera cam;
    private List<PictureOverlayController> overlays;

    private bool saveTrigger;

    public GameObject logo;
    public AuraController aura;

    private Rect bounds;

    private bool tilted;

    void Awake()
    {
        cam = Camera.main;
    }

    void Start ()
	{
        InitScene();

	    StartTutorialIfNeeded();
	    
	    Texture2D texture = GameController.instance.transformationPicture;
	    if (texture == null)
	    {
	        texture = new Texture2D(640, 480); // Failed to load picture
	    }

	    picture.sprite = Util.CreateSprite(texture);

	    float newRotationZ = GameController.instance.transformationRotation;

	    picture.transform.localEulerAngles = new Vector3(0,0, newRotationZ);
	    // True for a quarter or three quarters of a turn either way (the stored rotation is
	    // negative), where the picture's width and height swap on screen.
	    tilted = Mathf.Abs(newRotationZ % 180) == 90;

        // The camera is zoomed before the bounds are read, so the bounds describe the zoomed view.
        FillCamera();

	    Vector2 maxScreenBounds = cam.ViewportToWorldPoint(Vector2.one);

		// Spans the visible world area around the origin, e.g. a top-right corner of (5,3) gives x
		// from -5 to 5 and y from -3 to 3.
		bounds = new Rect(-maxScreenBounds, maxScreenBounds*2);

		// The list must exist before SetupDefaultOverlays, since AddOverlay reads its count and
		// appends to it.
		overlays = new List<PictureOverlayController> ();
		SetupDefaultOverlays ();
	}

    protected override List<TutorialStep> BuildTutorialSteps()
    {
        List<TutorialStep> tutoSteps = new List<TutorialStep>();

        TutorialStep step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_transfromation.message1", "transformation_owl_1") };
        step.action = tutorial.DragTutorial;
        tutoSteps.Add(step);

        step = new TutorialStep();
        step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_transfromation.message2", "transformation_owl_2") };
        step.action = tutorial.PinchTutorial;
        tutoSteps.Add(step);

        step = new TutorialStep();
        step.spotlightTargetUi = addonsButton.transform.position;
        step.spotlightRadius = 140;
        step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_transfromation.message3", "transformation_owl_3") };
        tutoSteps.Add(step);

        return tutoSteps;
    }

    /// <summary>
    /// Size of the picture as it appears on screen; a tilted picture has its width and height
    /// swapped.
    /// </summary>
    private Vector2 PictureSize()
    {
        Vector2 pictureSize = picture.sprite.bounds.size;
        if(tilted)
        {
            pictureSize = Util.Invert(pictureSize);
        }
        return pictureSize;
    }

    /// <summary>
    /// Doubling the top-right corner gives the full view size when the camera is centred on the
    /// origin; e.g. an 8x6 picture in a 10x6 view gives (0.8, 1).
    /// </summary>
    private Vector2 PictureToVieportRatio()
    {
        Vector2 size = PictureSize();
        Vector2 viewportSize = cam.ViewportToWorldPoint(Vector2.one) * 2;
        return new Vector2(size.x/viewportSize.x, size.y/viewportSize.y);
    }

    /// <summary>
    /// Shrinks the orthographic size by the smaller ratio so the picture covers the whole view;
    /// with (0.8, 1) the view becomes 8x4.8, filling the width and cropping the height.
    /// </summary>
    private void FillCamera()
    {
        Vector2 picVieportRatio = PictureToVieportRatio();
        if (picVieportRatio == Vector2.one) return;

        cam.orthographicSize *= Mathf.Min(picVieportRatio.x, picVieportRatio.y);
    }

    /// <summary>
    /// Makes the visible height equal the picture's height so the saved render frames the picture
    /// vertically.
    /// </summary>
    private void MatchCameraHeight()
    {
        Vector2 picVieportRatio = PictureToVieportRatio();
        cam.orthographicSize *= picVieportRatio.y;
    }

    public void SavePicture()
    {
        AnalyticsUtil.Track("picture taken");
        MatchCameraHeight();
        logo.SetActive (true);
        saveTrigger = true;
    }

    /// <summary>
    /// Runs once per save request; the capture happens here so the zoom and logo set by SavePicture
    /// are in place before rendering.
    /// </summary>
    void LateUpdate()
    {
        if (saveTrigger)
        {
            saveTrigger = false;

            // Output pixels follow the on-screen orientation, e.g. a tilted 640x480 texture is
            // saved as 480x640.
            int width = tilted ?
                        picture.sprite.texture.height :
                        picture.sprite.texture.width;

            int height = tilted ?
                         picture.sprite.texture.width :
                         picture.sprite.texture.height;

            RenderTexture rt = new RenderTexture(width, height, 24);
            cam.targetTexture = rt;
            Texture2D screenShot = new Texture2D(width, height, TextureFormat.RGB24, false);
            cam.Render();
            // ReadPixels copies from the active render texture, so rt must be active before the
            // read.
            RenderTexture.active = rt;
            screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            // Both targets are cleared so the camera draws to the screen again before rt is
            // released.
            cam.targetTexture = null;
            RenderTexture.active = null;
            rt.Release();
            Destroy(rt);

            byte[] bytes = screenShot.EncodeToJPG(100);
            string fileName = Util.Now() + ".jpg";

            Util.CreateDirIfNeeded(Constants.picturesDir);
            string filePath = Path.Combine(Constants.picturesDir, fileName);

            File.WriteAllBytes(filePath, bytes);
            Destroy(screenShot);
            logo.SetActive(false);

            // Zooms the view back to fill the screen after MatchCameraHeight.
            FillCamera();
            FadeToScene(Scenes.Gallery);
        }
    }

    private void Update()
	{
		const bool checkStartedOverGui = true;
		const int fingerId = 0;
		List<LeanFinger> fingers = LeanTouch.GetFingers(checkStartedOverGui, fingerId);

		if (selectedOverlay != null) {
			const float dampening = 0;
			// Moves, scales and rotates the selected overlay with the combined movement of the
			// current fingers, every frame.
			selectedOverlay.Move(LeanGesture.GetScreenDelta(fingers));
			selectedOverlay.Scale(LeanGesture.GetPinchScale(fingers, dampening));
			selectedOverlay.Rotate(LeanGesture.GetTwistDegrees(fingers));
		}
	}

    void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
    }

    void OnDisable()
	{
        LeanTouch.OnFingerDown -= OnFingerDown;
    }

    void OnDestroy()
    {
        // Frees the shared picture texture when this scene is destroyed.
        Destroy(GameController.instance.transformationPicture);
    }

    void OnFingerDown(LeanFinger finger)
	{
        if (finger.IsOverGui) return;

        PictureOverlayController touchedOverlay = TouchedOverlay (finger);
		if (touchedOverlay == null) return;

		selectedOverlay = touchedOverlay;

        // Moving the overlay to the end of the list and rewriting each z as minus its index keeps
        // the depth order equal to list order, e.g. the first of three overlays moves to index 2
        // and gets z -2.
        if (selectedOverlay.descriptor.moveToTopOnSelection)
        {
            overlays.Remove(selectedOverlay);
            overlays.Add(selectedOverlay);

            for (int overlayIndex = 0; overlayIndex < overlays.Count; overlayIndex++)
            {
                Vector3 position = overlays[overlayIndex].transform.position;
                position.z = -overlayIndex;
                overlays[overlayIndex].transform.position = position;
            }
        }
    }

    /// <summary>
    /// Returns null when nothing is hit or the hit collider has no PictureOverlayController.
    /// </summary>
    private PictureOverlayController TouchedOverlay(LeanFinger finger)
    {
        // Touch can be on either a 2D collider (in the 2D camera) or a 3D one (in the 3D camera)
        // So we first check for a 2D collider for the given finger world position, and if there is none,
        // we cast a ray for a 3D collider
        Vector2 touchPosition = finger.GetWorldPosition(1f);
        Collider2D col2d = Physics2D.OverlapPoint(touchPosition);
        if (col2d != null)
        {
            return col2d.GetComponent<PictureOverlayController>();
        }

        Ray ray = finger.GetRay(null);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            return hit.collider.GetComponent<PictureOverlayController>();
        }

        return null;
    }

    /// <summary>
    /// Removes only the first overlay with this descriptor; if the selection had that descriptor,
    /// the last overlay in the list becomes selected, or none when the list is empty.
    /// </summary>
    public void RemoveOverlay(PictureOverlayDescriptor descriptor)
    {
        for (int overlayIndex = 0; overlayIndex < overlays.Count; overlayIndex++)
        {
            if (overlays[overlayIndex].descriptor == descriptor)
            {
                Destroy(overlays[overlayIndex].gameObject);
                overlays.RemoveAt(overlayIndex);
                break;
            }
        }

        if (selectedOverlay.descriptor == descriptor)
            selectedOverlay = overlays.Count > 0 ? overlays[overlays.Count-1] : null;
    }

    public PictureOverlayController AddOverlay(PictureOverlayDescriptor descriptor)
    {
        PictureOverlayController theOverlay = Instantiate(overlayPrefab);
		// Uses the same minus-index depth scheme as OnFingerDown, so a new overlay goes after
		// every existing one.
		float newZ = -overlays.Count;
		theOverlay.transform.position = new Vector3(0, 0 , newZ);
	    float boundsSize = Util.ScreenIsPortrait() ? bounds.size.y : bounds.size.x;
        // The size passed is a twentieth of the bounds' height in portrait or width in landscape,
        // e.g. 10 wide in landscape gives 0.5.
        theOverlay.Setup(descriptor, bounds, boundsSize / 20);
		overlays.Add (theOverlay);
        selectedOverlay = theOverlay;
        return theOverlay;
	}

	private void SetupDefaultOverlays()
	{
        float boundsSize = Util.ScreenIsPortrait() ? bounds.size.y : bounds.size.x;
        logo.transform.localScale *= boundsSize / 12;

        // Half sizes: an 8x6 picture gives (4,3) and a half dimension of 3, placing the logo at
        // (3, -2.25) near the bottom-right corner, or at x 0 in portrait.
        Vector2 pictureSize = PictureSize() / 2;
        float pictureHalfDimen = Mathf.Min(pictureSize.x, pictureSize.y);

        Vector2 logoPos = new Vector2(pictureSize.x - pictureHalfDimen / 3, -pictureSize.y + pictureHalfDimen / 4);
        if (Util.ScreenIsPortrait())
        {
            logoPos.x = 0;
        }
        logo.transform.localPosition = logoPos;
        // Hidden until SavePicture shows it for the capture.
        logo.SetActive(false);

        Heroes hero = GameController.instance.hero;
        string heroName = HeroesMethods.Name(hero);
        
        var maskDesc = new PictureOverlayDescriptor();
        maskDesc.imageRes = "mask_" + heroName;
        PictureOverlayController maskController = AddOverlay(maskDesc);

        var maskOffset = HeroesMethods.MaskOffsetY(hero);
        // Parenting the aura to the mask makes it follow the mask's moves, scaling and rotation.
        aura.transform.parent = maskController.transform;
        aura.hero = hero;
        aura.scale = HeroesMethods.AuraSize(hero);
        aura.arc = HeroesMethods.AuraArc(hero);
        aura.radius = HeroesMethods.AuraRadius(hero);
        aura.Setup();
        Util.SetLocalPosY(aura.transform, -maskOffset);

		DetectedFace fd = GameController.instance.transformationFace;

		if (fd == null)
		{
            // With no detected face, the mask is raised by (2 + mask offset) times its scale.
            maskController.transform.Translate(new Vector3(0, (2+maskOffset)*maskController.transform.localScale.x, 0));
		}
		else
		{
			maskController.transform.localEulerAngles = new Vector3(0, 0, fd.roll);
			
			// The full picture size is used here, not the halves above; e.g. position (0.75, 0.5)
			// becomes (0.5, 0), and with an 8x6 picture and mask scale 1 the move is (3, 0).
			Vector2 position = fd.position*2-Vector2.one; // position in range <-1, 1>
            pictureSize = PictureSize();
            pictureHalfDimen = Mathf.Min(pictureSize.x, pictureSize.y);
            position *= pictureHalfDimen*maskController.transform.localScale.x;
            // Translate works in the mask's own axes, so the offset is turned by the roll set
            // above.
            maskController.transform.Translate(position);
		}
	}
}
