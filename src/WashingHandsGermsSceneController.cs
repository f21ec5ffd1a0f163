/*
 * Runs a scene where the player magnifies the live camera image of their skin and sees germs on
 * it. Magnify samples a skin colour from the centre of the camera preview, then pauses the camera
 * and tints the background images with that colour. It zooms the container, fills it with germ
 * objects, and fades in the background and germs in step with the zoom. After the zoom, a doctor
 * voice clip plays and the germ sounds ramp up. GoToNextScene stops the camera and all tweens
 * before fading to the tutorial scene.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class WashingHandsGermsSceneController : SceneController
{
    public Button magnify;

    public Button play;

    public RectTransform preview;

    public RectTransform container;

    public CanvasGroup background;

    public GameObject arGui;

    public WashingHandsGermController prefab;

    private AudioSource audioSource;

    private int ltId;

    private void Awake()
    {
        // Cached here so PlayClip can use it as soon as DoctorSpeech starts.
        audioSource = GetComponent<AudioSource>();
    }

    private void Start()
    {
        InitScene();
        StartTutorialIfNeeded();
        GetComponent<ActivatorWebCamTexture>().Setup(false);
    }

    /// <summary>
    /// Builds a single tutorial step that plays one doctor balloon and spotlights the magnify
    /// button with a 140-unit radius.
    /// </summary>
    protected override List<TutorialStep> BuildTutorialSteps()
    {
        var steps = new List<TutorialStep>();
        var step1 = new TutorialStep();
        step1.balloonSteps = new[]
        {
            BalloonStep.Build(string.Empty, "washingGerms_doctor_1", "washingHands/"),
        };
        step1.spotlightTargetUi = magnify.transform.position;
        step1.spotlightRadius = 140f;
        steps.Add(step1);
        return steps;
    }

    public void Magnify()
    {
        arGui.SetActive(false);

        // The colour is sampled before the camera is paused, so it is taken from the frame still
        // shown in the preview.
        Color skinColor = SkinColor();
        GetComponent<ActivatorWebCamTexture>().Pause();

        var images = background.GetComponentsInChildren<Image>();
        foreach (var image in images)
        {
            image.color = skinColor;
        }

        magnify.interactable = false;
        play.interactable = true;
        // The zoom lasts 5 seconds, which matches the 2-second delay plus 3-second length of the
        // fade tween below, so both finish together.
        LeanTween.scale(container, container.localScale * 100f, 5f).setEaseInOutExpo();

        // Staggered grid: even rows get x 6, 2, −2, −6 and odd rows get 8, 4, 0, −4, −8,
        // which makes 40 germs. The flag is true only near the centre.
        for (int posY = 4; posY >= -4; --posY)
        {
            for (int posX = posY % 2 == 0 ? 6 : 8; posX >= -8; posX -= 4)
            {
                var germ = Instantiate(prefab, container);
                // Of the 40 positions, 8 get the flag: x of 2 or −2 on rows 2, 0 and −2, and x of
                // 0 on rows 1 and −1.
                germ.Setup(posX, posY, Mathf.Abs(posX) < 4 && Mathf.Abs(posY) < 3);
            }
        }

        // The id is kept so OnZoom can cancel this tween if the background is destroyed while it
        // runs.
        ltId = LeanTween.value(0, 1, 3f)
            .setDelay(2f)
            .setEaseOutCubic()
            .setOnUpdate(OnZoom)
            .id;

        Util.RunCoroutine(DoctorSpeech(), gameObject);
    }

    private Color SkinColor()
    {
        WebCamTexture texture = preview.GetComponent<RawImage>().texture as WebCamTexture;
        var color = Vector3.zero;
        int step = 4;

        // select a window of 16 pixels in the center of the preview image to find out the skin color
        var pixels = texture.GetPixels(texture.width / 2, texture.height / 2, step, step);
        foreach (var pixel in pixels)
        {
            color.x += pixel.r;
            color.y += pixel.g;
            color.z += pixel.b;
        }
        // Squaring step gives 16, the pixel count, so the sums become averages.
        step *= step;
        var skinColor = new Color(color.x / step, color.y / step, color.z / step);
        // Keeps 15% white; an average red of 0.6 becomes 0.15 + 0.85 × 0.6 = 0.66.
        return Color.Lerp(Color.white, skinColor, 0.85f);
    }

    private void OnZoom(float progress)
    {
        // Unity's overloaded bool check is false once the object is destroyed, so the tween stops
        // instead of touching it.
        if (!background)
        {
            LeanTween.cancel(ltId);
            return;
        }

        background.alpha = progress;
        var germs = container.GetComponentsInChildren<WashingHandsGermController>();
        foreach (var germ in germs)
        {
            germ.Scale(progress);
        }
    }

    private IEnumerator<float> DoctorSpeech()
    {
        // Waits out the 5-second zoom before the doctor speaks.
        yield return Timing.WaitForSeconds(5f);

        var duration = PlayClip("washingGerms_doctor_2");
        // PlayClip returns 0 when the clip is missing, so the volume ramp then starts at once.
        yield return Timing.WaitForSeconds(duration);
        LeanTween.value(0.2f, 0.75f, 2f).setOnUpdate(GermsVolume);
    }

    private void GermsVolume(float value)
    {
        var germs = preview.GetComponentsInChildren<WashingHandsGermController>();
        foreach (var germ in germs)
        {
            germ.audioSource.volume = value;
        }
    }

    private float PlayClip(string clipName)
    {
        var language = Util.LanguageDir();
        // The path combines the language folder with the clip name, so each language loads its own
        // recording.
        var clip = Resources.Load<AudioClip>($"washingHands/{language}{clipName}");
        if (clip)
        {
            audioSource.clip = clip;
            audioSource.Play();
            return clip.length;
        }

        return 0;
    }

    public void GoToNextScene()
    {
        GetComponent<ActivatorWebCamTexture>().Stop();
        // This cancels every tween, including the zoom fade and the volume ramp, before the scene
        // fades out.
        LeanTween.cancelAll();
        FadeToScene(Scenes.WashingHandsTutorial);
    }
}
