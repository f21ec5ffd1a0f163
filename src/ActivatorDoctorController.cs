/*
 * Plays the activator doctor's talk. StartAnimating loads three balloon lines, the first picked by
 * greeting variant, and starts the balloon. The balloon's events then drive the doctor: each step
 * start fires an animator trigger and starts the lip loop if it is not running, and each step's
 * completion or skip clears `talking` so the loop stops after its current cycle. The balloon's end
 * moves the scene on. StopAnimating kills every coroutine on the object and resets the blend
 * shapes to the rest pose that the lip and blink cycles also end on.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The activator's doctor: the balloon's lines by greeting variant (0 first visit, 1 returning,
/// 2 yesterday's goal met), lips and eyes by blend shapes; the end of the balloon moves on.
/// </summary>
public class ActivatorDoctorController : MonoBehaviour {

	/// <summary>
	/// Indexed by the variant passed to StartAnimating, so only 0, 1 and 2 are valid; any other
	/// value throws IndexOutOfRangeException.
	/// </summary>
	private static readonly string[] greetings = {
		"activatorDoctor_greetings", "activatorDoctor_welcomeBack", "activatorDoctor_wellDone"
	};

	private SkinnedMeshRenderer mesh;
	private BalloonController balloon;
	private Animator anim;
	private bool talking;

	void Awake() {
		anim = GetComponent<Animator>();
		mesh = GetComponentInChildren<SkinnedMeshRenderer>();
		balloon = GetComponentInChildren<BalloonController>();
	}

	void OnEnable() {
		// Awake must have found the balloon before these subscriptions, and OnDisable removes the
		// same four handlers so a re-enabled doctor is never subscribed twice.
		balloon.onBalloonEnd += OnBalloonEnd;
		balloon.onBalloonStep += OnBalloonStep;
		balloon.onBalloonStepComplete += OnBalloonStepDone;
		balloon.onBalloonStepSkipped += OnBalloonStepDone;
	}

	void OnDisable() {
		balloon.onBalloonEnd -= OnBalloonEnd;
		balloon.onBalloonStep -= OnBalloonStep;
		balloon.onBalloonStepComplete -= OnBalloonStepDone;
		balloon.onBalloonStepSkipped -= OnBalloonStepDone;
	}

	public void StartAnimating(int variant) {
		balloon.steps = new BalloonStep[] {
			BalloonStep.Build(greetings[variant], greetings[variant], "activator/"),
			BalloonStep.Build("activatorDoctor_activator", "activatorDoctor_activator", "activator/"),
			BalloonStep.Build("activatorDoctor_powers", "activatorDoctor_powers", "activator/"),
		};
		balloon.StartTalking();
	}

	public void StopAnimating() {
		balloon.StopTalking();
		talking = false;
		Util.KillCoroutines(gameObject);
		// Rest pose: shape 0 back to 100 and shapes 1 through 6 back to 0, the values MoveLips and
		// Blink end on.
		mesh.SetBlendShapeWeight(0, 100);
		for (int i = 1; i < 7; i++) {
			mesh.SetBlendShapeWeight(i, 0);
		}
	}

	private IEnumerator<float> MoveLips() {
		float duration = Util.RandomFromXTo2X(0.15f);
		// With int arguments Random.Range excludes the top, so the factor is a whole number from
		// 75 to 99.
		float factor = Random.Range(75, 100);
		Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, 0f, factor, duration), gameObject);
		yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 100f, 0f, duration), gameObject);
		Util.RunCoroutine(Util.LerpBlendShape(mesh, 2, factor, 0f, duration), gameObject);
		yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 0, 0f, 100f, duration), gameObject);
		// The loop restarts itself as a new coroutine only while `talking` holds, so clearing the
		// flag lets the current cycle finish and then stop.
		if (talking) {
			Util.RunCoroutine(MoveLips(), gameObject);
		}
	}

	private IEnumerator<float> Blink(float duration) {
		// Shape 5 rises to 100 and falls back, each half taking duration / 2; Blink(0.5f) takes
		// 0.25 s each way.
		yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 5, 0f, 100f, duration / 2), gameObject);
		yield return Util.RunAndWaitCoroutine(Util.LerpBlendShape(mesh, 5, 100f, 0f, duration / 2), gameObject);
	}

	private void OnBalloonStep(int step) {
		// The guard keeps a second lip loop from starting when a new step begins before the
		// previous one is done.
		if (!talking) {
			talking = true;
			Util.RunCoroutine(MoveLips(), gameObject);
		}
		if (step == 0) {
			anim.SetTrigger("Greet");
		} else {
			anim.SetTrigger("Gesture");
			Util.RunCoroutine(Blink(0.5f), gameObject);
		}
	}

	private void OnBalloonStepDone(int step) {
		talking = false;
	}

	private void OnBalloonEnd() {
		Util.FindScene<ActivatorDoctorSceneController>().GoToNextScene();
	}
}
