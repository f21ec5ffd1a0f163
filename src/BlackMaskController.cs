/*
 * Fades a full-screen black CanvasGroup in or out over 0.5 s of unscaled time, so it also works
 * while the game is paused. The mask blocks input while it is shown and reports touches through
 * onBlackMaskTouch.
 */
using System;
using UnityEngine;

public class BlackMaskController : MonoBehaviour {
    private CanvasGroup group;

    public event Action onBlackMaskTouch;

    /// <summary>
    /// The spotlight component is looked up on each access rather than cached.
    /// </summary>
    public BlackMaskSpotlightController spotlight { get {
        return GetComponent<BlackMaskSpotlightController>();
    } }

    void Awake () {
        group = GetComponent<CanvasGroup>();
        group.alpha = 1f;
    }

    /// <summary>
    /// Returns the fade duration so callers can wait for it to end. The amount parameter lets the
    /// mask stop at partial opacity.
    /// </summary>
    public float FadeIn (float amount = 1f) {
        LeanTween.cancel(gameObject);
        // Input is blocked as soon as the fade-in starts, but it is only released once a fade-out
        // completes.
        group.blocksRaycasts = true;
        LeanTween.alphaCanvas(group, amount, 0.5f).setIgnoreTimeScale(true);
        return 0.5f;
    }

    public float FadeOut () {
        LeanTween.cancel(gameObject);
        LeanTween.alphaCanvas(group, 0, 0.5f).setIgnoreTimeScale(true).setOnComplete(StopBlockingRays);
        return 0.5f;
    }

    void StopBlockingRays () {
        group.blocksRaycasts = false;
    }

    public void OnTouch () {
        if (onBlackMaskTouch != null) {
            onBlackMaskTouch();
        }
    }

}
