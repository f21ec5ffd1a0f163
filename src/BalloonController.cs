/*
 * Plays a sequence of speech-balloon steps. StartTalking runs TalkDelayed, which hides the
 * balloon, raises onBalloonStart, waits initialDelay and then starts Talk. Talk walks the steps
 * from initialMessage: for each step it fades in the localized text, raises onBalloonStep, waits
 * on Display, raises onBalloonStepComplete and fades the text out. Setting hidden suppresses the
 * text and progress bar but keeps the same timing. All coroutines are tied to this gameObject, so
 * StopTalking and SkipMessage can kill them together before Talk restarts at the next step.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class BalloonController : MonoBehaviour {
    private const float charDuration = 0.2f;

    public Image progressBar;
    public BalloonStep[] steps;
    public float initialDelay = 0;
    public float finalDelay = 0;
    public float fadeDuration = 0.5f;
    public bool hidden = false;

    public event Action onBalloonStart;
    public event Action onBalloonEnd;
    public event Action<int> onBalloonStep;
    public event Action<int> onBalloonStepComplete;
    public event Action<int> onBalloonStepSkipped;

    private AudioSource audioSource;
    private Text messageText;
    private CanvasGroup group;
    
    private int initialMessage;
    private int currentMessage;

    void Awake () {
        audioSource = GetComponent<AudioSource>();
        messageText = GetComponentInChildren<Text>();
        group = GetComponentInChildren<CanvasGroup>();
    }

    public void StartTalking () {
        // currentMessage stays -1 until the first step begins. A skip before that point therefore
        // resumes at step 0 (-1 + 1).
        initialMessage = 0;
        currentMessage = -1;
        if (steps != null) {
            Util.RunCoroutine(TalkDelayed(), gameObject);
        }
    }

    public void StopTalking () {
        // This kills every coroutine tied to this gameObject, including a running TalkDelayed,
        // Talk and Display.
        Util.KillCoroutines(gameObject);
        Hide();
        audioSource.Stop();
    }
    
    IEnumerator<float> TalkDelayed () {
        Hide();

        if (onBalloonStart != null) {
            onBalloonStart();
        }

        yield return Timing.WaitForSeconds(initialDelay);
        Util.RunCoroutine(Talk(), gameObject);
    }

    IEnumerator<float> Talk () {
        Hide();
        // Starting from initialMessage rather than 0 lets SkipMessage resume partway through the
        // steps.
        for (int i = initialMessage; i < steps.Length; ++i) {
            currentMessage = i;
            progressBar.fillAmount = 0f;
            BalloonStep step = steps[i];
            
            if (!hidden) {
                messageText.text = Util.Localize(step.message);
                LeanTween.alphaCanvas(group, 1f, fadeDuration).setEaseOutSine();
            }
            // The wait happens even when hidden, so hidden balloons keep the same pacing as
            // visible ones.
            yield return Timing.WaitForSeconds(fadeDuration);

            if (onBalloonStep != null) {
                onBalloonStep(i);
            }

            yield return Util.RunAndWaitCoroutine(Display(step), gameObject);

            if (onBalloonStepComplete != null) {
                onBalloonStepComplete(i);
            }

            if (!hidden) {
                LeanTween.alphaCanvas(group, 0f, fadeDuration).setEaseInSine();
            }

            yield return Timing.WaitForSeconds(fadeDuration);
        }
        yield return Timing.WaitForSeconds(finalDelay);

        if (onBalloonEnd != null) {
            onBalloonEnd();
        }
    }

    IEnumerator<float> Display (BalloonStep step) {
        // When there is no speech clip, the duration falls back to 0.2 s per character, so a
        // 10-character message lasts 2 s. A clip that loads replaces this with its own length.
        float duration = step.message.Length * charDuration;
        if (step.speech != null) {
            string language = Util.LanguageDir();
            // The resource path is the step prefix, then the language directory, then the speech
            // name, joined with nothing in between.
            AudioClip clip = Resources.Load<AudioClip>(step.prefix + language + step.speech);
        
            if (clip) {
                duration = clip.length;
                audioSource.clip = clip;
                audioSource.Play();
            }
        }

        if (hidden) {
            // Wait till the dialog is over, to ensure the next one doesn't start too early
            yield return Timing.WaitForSeconds(duration);
        } else {
            float progress = 0f;
            // Progress grows by each frame's share of the duration, so the bar fills over about
            // that many seconds. The assignment after the loop pins the bar to exactly full.
            while (progress <= 1f) {
                progressBar.fillAmount = Mathf.Lerp(0f, 1f, progress);
                progress += Time.deltaTime / duration;
                yield return 0f;
            }
            progressBar.fillAmount = 1f;
        }
    }

    /// <summary>
    /// The skip event reports the index that was cut short. Skipping the last step sets
    /// initialMessage to steps.Length, so Talk goes straight to finalDelay and onBalloonEnd.
    /// </summary>
    public void SkipMessage () {
        StopTalking();

        if (onBalloonStepSkipped != null) {
            onBalloonStepSkipped(currentMessage);
        }

        initialMessage = currentMessage + 1;
        Util.RunCoroutine(Talk(), gameObject);
    }

    public void Hide () {
        // Running fades are cancelled first; otherwise a fade-in still in flight would raise the
        // alpha again after it is set to 0.
        LeanTween.cancel(group.gameObject);
        group.alpha = 0;
    }

}
