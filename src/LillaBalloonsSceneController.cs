/*
 * Runs the Lilla balloon minigame on top of GameSceneController: a coroutine spawns balloons of
 * varying friendliness and content from below the screen, and hit or miss callbacks adjust energy
 * and score. Waves get gradually faster through a shared progress value, and the game ends when
 * energy drops to zero. The tutorial resets the player, shows a drag hint and spawns one friendly
 * and one unfriendly demonstration balloon.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;

public class LillaBalloonsSceneController : GameSceneController {
	public LillaBalloonController balloonPrefab;
	public LillaBalloonsPlayerController player;
	public LillaBalloonsDestroyer topDestroyer;
	public AudioClip boonSound;
	public AudioClip hitSound;

	private AudioSource audioSource;

	private void Awake() {
		audioSource = GetComponent<AudioSource>();
		// Grabbed in Awake so the audio source and UI root exist before Start and any early
		// callbacks.
		ui = Util.FindUI().transform;
	}

	private void Start() {
		InitScene();
		prevScene = Util.PrevStudioScene();
		StartTutorialIfNeeded();
		gameMenu.SetTitle("game_lilla_balloons");
		ScoreSettings settings = GameController.instance.persistence.scoreSettings;
		// The stored top score is keyed by this scene's name.
		var score = settings.GetScoreOrCreate(scene.Name()).score;
		gameMenu.SetTopScore(score);
		energyBar.Setup();
		scoreLabel.text = string.Empty;

		// On screens other than 4:3 the top destroyer is raised, presumably matching the taller
		// visible area.
		if (!Util.ScreenHas43Aspect()) {
			topDestroyer.transform.position = new Vector3(0.0f, 18.5f, 0.0f);
		}
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();
		var step1 = new TutorialStep();
		step1.balloonSteps = new [] {
			BalloonStep.Build("tutorial_lillaBalloons.message1", "lillaBalloons_owl_1")
		};
		step1.spotlightTarget = Vector3.up;
		step1.spotlightRadius = 200.0f;
		step1.action = player.Reset;
		steps.Add(step1);

		var step2 = new TutorialStep();
		step2.spotlightTarget = Vector3.up;
		step2.spotlightRadius = 200.0f;
		step2.balloonSteps = new [] {
			BalloonStep.Build("tutorial_lillaBalloons.message2", "lillaBalloons_owl_2")
		};
		step2.action = tutorial.DragTutorial;
		steps.Add(step2);

		var step3 = new TutorialStep();
		step3.balloonSteps = new [] {
			BalloonStep.Build("tutorial_lillaBalloons.message3", "lillaBalloons_owl_3")
		};
		step3.spotlightTarget = new Vector2(4.0f, 1.0f);
		step3.spotlightSize = new Vector2(500.0f, 300.0f);
		step3.action = TutorialBalloons;
		steps.Add(step3);

		return steps;
	}

	/// <summary>
	/// Spawns two slow balloons side by side below the screen, the left one friendly with content
	/// and the right one unfriendly, to show both kinds.
	/// </summary>
	private void TutorialBalloons() {
		var tBalloon = Instantiate(
			balloonPrefab, 
			new Vector3(0.0f, -15.0f, 0.0f),
			Quaternion.identity, 
			transform
		);
		tBalloon.friendly = true;
		tBalloon.timing = 0.75f;
		tBalloon.hasContent = true;
		tBalloon.Setup();

		tBalloon = Instantiate(
			balloonPrefab, 
			new Vector3(7.0f, -15.0f, 0.0f),
			Quaternion.identity, 
			transform
		);
		tBalloon.timing = 0.75f;
		tBalloon.friendly = false;
		tBalloon.Setup();
	}

	protected override void PreparePlayField() {
		player.Reset();
	}

	protected override void ClearPlayField() {
		// Every balloon is a child of this controller, so bursting the children clears the field.
		var balloons = GetComponentsInChildren<LillaBalloonController>();
		foreach (var balloon in balloons) {
			balloon.Burst();
		}
	}

	public void OnMiss(GameHitDesc hit) {
		// Hits and misses arriving outside active play, e.g. during the tutorial, leave score and
		// energy unchanged.
		if (!playing) {
			return;
		}
		energy += hit.energyChange;
		UpdateGui();
	}

	public void OnHit(GameHitDesc hit) {
		if (!playing) {
			return;
		}
		energy += hit.energyChange;
		score += hit.points;

		// A bad hit plays the hit sound and vibrates; a good hit sounds only when it carries a
		// boon.
		if (!hit.goodHit) {
			audioSource.PlayOneShot(hitSound);
			Handheld.Vibrate();
		} else if (hit.boon) {
			audioSource.PlayOneShot(boonSound);
		}
		ShowPlusOne(hit.goodHit, hit.points, player.transform.position);
		UpdateGui();
	}

	protected override void UpdateGui() {
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);
		// Energy is clamped into 0 to 1 here, so both handlers may overshoot freely.
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}

	protected override void PlayGame() {
		Util.RunCoroutine(PlayWaves(), gameObject);
	}

	/// <summary>
	/// Each pass checks energy first, then spawns a balloon at a random x in -14 to 14 below the
	/// screen and waits before the next.
	/// </summary>
	private IEnumerator<float> PlayWaves() {
		while (true) {
			if (energy <= 0.0f) {
				GameOver();
				yield break;
			}

			// timing falls as progress grows, so later balloons get smaller timing values;
			// starting from progress 0 gives 1.0.
			float timing = 1.0f - progress;
			var balloon = Instantiate(
				balloonPrefab, 
				new Vector3(Random.value * 28.0f - 14.0f, -15.0f, 0.0f),
				Quaternion.identity, 
				transform
			);
			balloon.timing = timing;
			// The integer passed is the truncated 8 * timing: 8 at timing 1.0, 7 from just below
			// 1.0 down to 0.875, and so on.
			balloon.friendly = !Util.RandomBool((int) (8.0f * timing));
			balloon.hasContent = Util.RandomBool(4);
			balloon.Setup();

			// The pause is a value near timing scaled by two, so waves come closer as timing
			// falls.
			var timeBeforeNextWave = Util.RandomInNeighbourhood(timing, 0.5f) * 2.0f;
			yield return Timing.WaitForSeconds(timeBeforeNextWave);

			// Each wave cuts timing by 0.25 percent and stores it as progress; from 1.0 the next
			// wave uses 0.9975, progress 0.0025.
			timing *= 0.9975f;
			progress = 1.0f - timing;
		}
	}
}
