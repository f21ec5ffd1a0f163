/*
 * Plays one story video chosen by the game's selection parameter, using a local file when one
 * exists and the remote stories location otherwise. Start sets the URL and prepares after a short
 * delay, and once preparation ends OnVideoReady shows the play button, hides the spinner and
 * starts playback with frame events that keep the slider in step. Taps away from the UI show or
 * hide the controls by sliding them, with a scheduled hide that a new touch cancels. Seeking
 * pauses while dragging and restores the earlier play state, and reaching the end leaves the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.Video;
using Lean.Touch;
using System.IO;

public class StoriesSceneController : SceneController
{
    public GameObject spinner;
    public Button backButton;
    public Button audioButton;
    public Button playPauseButton;
    public Slider slider;

    // Internal
    private AssetsIndexController assetsIndex;
    private Image playPauseImage;
    private RectTransform sliderT;
    private bool controlsVisible;
    private bool videoPlayingAtSeekBegin;

    // Video stuff
    private VideoPlayer video;

    void Awake()
    {
        assetsIndex = Util.FindAssetsIndex();

        video = GetComponent<VideoPlayer>();
        playPauseImage = playPauseButton.transform.Find("Image").GetComponent<Image>();
        sliderT = slider.GetComponent<RectTransform>();
    }

    void Start()
    {
        InitScene();

        prevScene = Util.PrevStudioScene();

        // The play/pause button is parked far off-screen until OnVideoReady puts it back at local
        // y 0.
        Util.SetLocalPosY(playPauseButton.GetComponent<RectTransform>(), 10000);
        playPauseButton.interactable = false;
        slider.interactable = false;

        string name = GameController.instance.selectionParam.ToString();
        string videoPath = Path.Combine(Constants.localStoriesUrl, name);
        if(File.Exists(videoPath))
        {
            Debug.Log("Local video found: " + name);
        }
        else
        {
            videoPath = Path.Combine(Constants.storiesUrl, name);
        }

        video.url = videoPath;
        Invoke("PrepareDelayed", 0.1f); // Fixes a bug with earlier iPhone versions.
    }

    private void PrepareDelayed()
    {
        video.Prepare();
    }

    protected override System.Collections.Generic.List<TutorialStep> BuildTutorialSteps()
    {
        return null;
    }

    void OnEnable()
    {
        LeanTouch.OnFingerDown += OnFingerDown;
        LeanTouch.OnFingerUp += OnFingerUp;

        this.video.prepareCompleted += OnVideoReady;
        this.video.loopPointReached += OnVideoComplete;
        this.video.frameReady += OnVideoFrame;
    }

    void OnDisable()
    {
        LeanTouch.OnFingerDown -= OnFingerDown;
        LeanTouch.OnFingerUp -= OnFingerUp;

        this.video.prepareCompleted -= OnVideoReady;
        this.video.loopPointReached -= OnVideoComplete;
        this.video.frameReady -= OnVideoFrame;
    }

    void OnFingerDown(LeanFinger finger)
    {
        CancelInvoke("FadeOutControls");
    }

    void OnFingerUp(LeanFinger finger)
    {
        // Before preparation ends there are no controls to show, so taps are ignored.
        if (!video.isPrepared) return;
        // A tap that both began and ended over the UI belongs to the UI controls, so only taps
        // elsewhere toggle the controls.
        if (finger.StartedOverGui && finger.IsOverGui) return;

        if (controlsVisible)
        {
            FadeOutControls();
        }
        else
        {
            FadeInControls();
            // The hide is scheduled by name, so OnFingerDown can cancel it while the user keeps
            // touching.
            FadeOutControlsDelayed(3);
        }
    }

    override public void GoBack()
    {
        base.GoBack();
        GameController.instance.UnmuteBgm(1);
    }

    public void TogglePlayPause()
    {
        if (video.isPlaying)
        {
            // sprites[0] is shown while paused and sprites[1] while playing, as OnApplicationPause
            // also assumes.
            playPauseImage.sprite = assetsIndex.sprites[0];
            video.Pause();
        }
        else
        {
            playPauseImage.sprite = assetsIndex.sprites[1];
            video.Play();
            FadeOutControls();
        }
    }

    private void FadeInControls()    { FadeControls(true); }
    private void FadeOutControls() { FadeControls(false); }
    public void FadeOutControlsDelayed(float delay) { Invoke("FadeOutControls", delay); }
    private void FadeControls(bool fadeIn)
    {
        float targetY = fadeIn ? 50 : -50;
        LeanTweenType easeType = fadeIn ? LeanTweenType.easeOutSine : LeanTweenType.easeInSine;
        controlsVisible = fadeIn;

        backButton.interactable = fadeIn;
        audioButton.interactable = fadeIn;
        playPauseButton.interactable = fadeIn;

        // Stops any slide still running so a fade-in and a fade-out do not both move the slider at
        // once.
        LeanTween.cancel(sliderT);
        LeanTween.moveY(sliderT, targetY, 0.5f).setEase(easeType);
    }

    private void OnVideoComplete(VideoPlayer videoPlayer)
    {
        GoBack();
    }

    private void OnVideoReady(VideoPlayer videoPlayer)
    {
        Util.SetLocalPosY(playPauseButton.GetComponent<RectTransform>(), 0);

        spinner.SetActive(false);
        slider.interactable = true;
        FadeOutControls();

        // Frame events only start once playback begins, so OnVideoFrame never runs against an
        // unprepared player.
        this.video.sendFrameReadyEvents = true;
        this.video.Play();
    }

    private void OnVideoFrame(VideoPlayer videoPlayer, long frame)
    {
        // Maps the frame to a 0 to 1 slider position, e.g. frame 150 of 600 gives 0.25.
        slider.value = (float)frame / (videoPlayer.frameCount);
    }

    public void OnSeekBegin()
    {
        // Remembered so OnSeekEnd resumes only a video that was playing when the drag began.
        videoPlayingAtSeekBegin = video.isPlaying;
        if(videoPlayingAtSeekBegin) video.Pause();
        FadeInControls();
    }

    public void OnSeekEnd()
    {
        // Inverse of OnVideoFrame: 0.25 on a 600-frame video jumps to frame 150.
        video.frame = (long)(slider.value * video.frameCount);
        if (videoPlayingAtSeekBegin) video.Play();
        FadeOutControlsDelayed(1.5f);
    }

    void OnApplicationPause(bool paused)
    {
        if (!paused)
        {
            video.Pause();
            playPauseImage.sprite = assetsIndex.sprites[0];
            FadeInControls();
        }
    }
}
