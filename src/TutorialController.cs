/*
 * Runs a list of tutorial steps over a black mask with a spotlight, an owl and a talking balloon.
 * StartTutorial fades the mask in, waits one second and then starts RunSteps. A step with balloon
 * messages pauses the loop until the balloon reports its end, which restarts RunSteps at the next
 * step. A step with only a duration simply waits. After the last step, StopTutorial hides
 * everything and schedules Reset one second later. Touching the mask skips the current balloon
 * message while skipping is allowed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {

    public TutorialOwlController owl;
    public Button skip;

    private BlackMaskController blackMask;
    private BlackMaskSpotlightController spotlight;
    private BalloonController balloon;

    private Camera cam;
    private int currentStep;
    private int initialStep;  // For resuming
    private bool skippable = false;
    private bool started;

    public List<TutorialStep> steps;
    public event System.Action onTutorialStart;
    public event System.Action onTutorialEnd;

    void Awake() {
        cam = Camera.main;
        blackMask = Util.FindBlackMask();
        spotlight = blackMask.spotlight;
        balloon = GetComponentInChildren<BalloonController>(true);  // Include disabled controller
        // Reset skip button placement
        skip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50f, 50f);
    }

    void OnEnable() {
        // Awake has already found the balloon before OnEnable runs. While this component is
        // disabled, it stops reacting to balloon events.
        balloon.onBalloonEnd += OnBalloonEnd;
        balloon.onBalloonStep += OnBalloonStep;
        balloon.onBalloonStepComplete += OnBalloonStepComplete;
        balloon.onBalloonStepSkipped += OnBalloonStepSkipped;
    }

    void OnDisable() {
        balloon.onBalloonEnd -= OnBalloonEnd;
        balloon.onBalloonStep -= OnBalloonStep;
        balloon.onBalloonStepComplete -= OnBalloonStepComplete;
        balloon.onBalloonStepSkipped -= OnBalloonStepSkipped;
    }

    public void Reset() {
        // Invoke and CancelInvoke refer to this method by the string "Reset", so renaming it means
        // updating those calls too.
        Util.KillCoroutines(gameObject);
        blackMask.spotlight.Reset();
        balloon.StopTalking();
        owl.Reset();
        // Skip button
        skip.interactable = false;
        skippable = false;
    }

    public void StartTutorial(bool showSkipButton) {
        // With no steps, the call does nothing: started stays false and onTutorialStart is not
        // raised.
        if (steps == null || steps.Count == 0) {
            return;
        }
        if (started) {
            // Cannot start 2 tutorials at same time
            return;
        }
        started = true;
        // A Reset still pending from the last stop would end this run.
        CancelInvoke("Reset");
        if (showSkipButton) {
            // Set bottom placement fo Skip button
            skip.GetComponent<RectTransform>().anchoredPosition = new Vector2(-50f, -50f);
        }
        skip.interactable = showSkipButton;
        blackMask.FadeIn(0.5f);
        // The started guard ensures this handler is added once per run, and StopTutorial removes
        // it.
        blackMask.onBlackMaskTouch += SkipStep;
        owl.Enter();
        Util.RunCoroutine(RunStepsCr(), gameObject);
        if (onTutorialStart != null) {
            onTutorialStart();
        }
    }

    private IEnumerator<float> RunStepsCr() {
        // Each new run starts again from the first step, even when an earlier run stopped partway
        // through.
        currentStep = -1;
        initialStep = 0;
        yield return MovementEffects.Timing.WaitForSeconds(1f);
        Util.RunCoroutine(RunSteps(), gameObject);
    }

    private IEnumerator<float> RunSteps() {
        if (steps != null) {
            for (int i = initialStep; i < steps.Count; i++) {
                // Skipping is allowed while a step's balloon is talking.
                skippable = true;
                currentStep = i;
                TutorialStep step = steps[i];
                RunStep(step);
                // For example, a step with duration 3 and no balloon steps waits 3 seconds without
                // skipping and then moves on. Any other step ends this coroutine, and only the
                // balloon's end event resumes the list.
                if (step.duration > 0 && step.balloonSteps == null) {
                    // No balloon message, wait duration for skipping
                    skippable = false;  // Not skippable while waiting
                    yield return MovementEffects.Timing.WaitForSeconds(step.duration);
                } else {
                    // If balloon message, complete it first!
                    yield break;
                }
            }
        }
        // This is reached after the last step, or at once when steps is null.
        StopTutorial();
    }

    // Stop tutorial and hide UI
    public void StopTutorial() {
        // The guard makes repeated stops harmless, so the mask, owl and events are only torn down
        // once per run.
        if (!started) {
            return;
        }
        started = false;
        Util.KillCoroutines(gameObject);
        skippable = false;
        skip.interactable = false;
        owl.Exit();
        balloon.StopTalking();
        blackMask.FadeOut();
        blackMask.onBlackMaskTouch -= SkipStep;
        // Spotlight goes to Zero (hiding UI)
        spotlight.ChangeSpotlightSize(Vector2.zero);
        // The delayed Reset fully clears the owl, balloon and spotlight one second after the run
        // stops.
        Invoke("Reset", 1f);
        if (onTutorialEnd != null) {
            onTutorialEnd();
        }
    }

    private void RunStep(TutorialStep step) {
        // The balloon takes this step's messages, which may be null for a step that only waits.
        balloon.steps = step.balloonSteps;
        balloon.StartTalking();
        if (step.action != null) {
            // Action may display UI elements
            step.action();
        }
        // Spotlight appears
        spotlight.ChangeSpotlightSize(step.spotlightSize);
        // A zero spotlight size closes the spotlight and leaves it where it is.
        if (step.spotlightSize != Vector2.zero) {
            // Spotlight moves
            Vector2 posOnScreen;
            // A non-zero UI target takes priority; a UI target at exactly the screen origin counts
            // as unset. For example, (540, 960) on a 1080 by 1920 screen gives viewport (0.5,
            // 0.5).
            if (step.spotlightTargetUi != Vector2.zero) {
                // Move to UI canvas target
                posOnScreen = cam.ScreenToViewportPoint(step.spotlightTargetUi);
            } else {
                // Move to 3d world target
                posOnScreen = cam.WorldToViewportPoint(step.spotlightTarget);
            }
            spotlight.MoveSpotlightTo(posOnScreen);
        }
    }

    public void SkipStep() {
        // Skipping is blocked during duration waits and after the tutorial stops.
        if (!skippable) {
            return;
        }
        balloon.SkipMessage();
    }

    private void OnBalloonStep(int step) {
        owl.StartTalking();
    }

    private void OnBalloonStepComplete(int step) {
        owl.StopTalking();
    }

    private void OnBalloonStepSkipped(int step) {
        owl.StopTalking();
    }

    private void OnBalloonEnd() {
        // Killing this object's coroutines first leaves only one RunSteps loop running.
        Util.KillCoroutines(gameObject);
        // For example, if the balloon ends on step 2, the steps continue from step 3.
        initialStep = currentStep + 1;
        Util.RunCoroutine(RunSteps(), gameObject);
    }

    #region tutorial callbacks

    public void PinchTutorial() {
        // When no tutorial hand exists under the UI, the callback does nothing.
        TutorialHandController hand = Util.FindUI().GetComponentInChildren<TutorialHandController>();
        if (hand != null) {
            hand.Pinch();
        }
    }

    public void DragTutorial() {
        TutorialHandController hand = Util.FindUI().GetComponentInChildren<TutorialHandController>();
        if (hand != null) {
            hand.Drag();
        }
    }

    #endregion
}
