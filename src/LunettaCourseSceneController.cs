/*
 * Runs the scrolling scene: Start fits the background to the camera and parents both to this
 * object, and each frame Update keeps this object ahead of the player, advances progress and ends
 * the game when energy runs out. After PlayGame, two coroutines spawn hazards and bats through the
 * spawner component for as long as playing stays true, and each passes the current progress.
 * Hazards report contact through OnHit, which applies energy and score changes, plays feedback and
 * refreshes the GUI.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

public class LunettaCourseSceneController: GameSceneController {
	public LunettaCoursePlayerController player;
	public Transform bg;
	Camera cam;
	float camLookAhead;
	AudioSource audioSource;
	public AudioClip hitSound;
	public AudioClip boonSound;

	void Awake() {
		audioSource = GetComponent<AudioSource>();
		cam = Camera.main;
		ui = Util.FindUI().transform;
	}

	void Start() {
		InitScene();
		prevScene = Util.PrevStudioScene();

		StartTutorialIfNeeded();

		gameMenu.SetTitle("game_lunetta_course");

		ScoreSettings scoreSettings = GameController.instance.persistence.scoreSettings;
		int topScore = scoreSettings.GetScoreOrCreate(scene.Name()).score;
		gameMenu.SetTopScore(topScore);

		energyBar.Setup();
		scoreLabel.text = string.Empty;
		// Half the visible width: orthographicSize is half the view height, and multiplying by the
		// aspect ratio turns it into half the width.
		float camWidth = cam.orthographicSize * cam.aspect;
		// Parenting the camera and background here lets Update move both by moving this one
		// transform.
		cam.transform.SetParent(transform);
		bg.SetParent(transform);
		bg.localScale = new Vector3(camWidth / 15, 1, 1);
		// For example, a camera with size 5 and aspect 2 gives camWidth 10, so this object sits 5
		// units right of the player.
		camLookAhead = camWidth - 5;
	}

	/// <summary>
	/// Yields one frame before each spawn, then waits for whatever delay the spawner returns for
	/// the next wave.
	/// </summary>
	IEnumerator<float> SpawnHazards() {
		while (playing) {
			yield return 0f;
			float nextWave = GetComponent<LunettaCourseEnemySpawner>().SpawnHazard(progress);
			yield return Timing.WaitForSeconds(nextWave);
		}
	}

	/// <summary>
	/// The random wait comes before each spawn, so no bats appear the moment play starts.
	/// </summary>
	IEnumerator<float> SpawnEnemies() {
		while (playing) {
			float delay = Util.RandomFromXTo2X(8);
			yield return Timing.WaitForSeconds(delay);
			GetComponent<LunettaCourseEnemySpawner>().SpawnBats(progress);
		}
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		List<TutorialStep> steps = new List<TutorialStep>();

		TutorialStep opener = new TutorialStep();
		opener.balloonSteps = new BalloonStep[]{
			BalloonStep.Build("tutorial_lunettaCourse.message1", "lunettaCourse_owl_1"),
			BalloonStep.Build("tutorial_lunettaCourse.message2", "lunettaCourse_owl_2")};
		// Screen x is 160 pixels, and screen y is the height at which the world point one unit up
		// appears.
		Vector2 spotlightPoint = new Vector2(160, Camera.main.WorldToScreenPoint(Vector3.up).y);
		opener.spotlightTargetUi = spotlightPoint;
		opener.spotlightRadius = 180;
		steps.Add(opener);

		TutorialStep controlTest = new TutorialStep();
		controlTest.balloonSteps = new BalloonStep[]{
			BalloonStep.Build("tutorial_lunettaCourse.message3", "lunettaCourse_owl_3")};
		controlTest.spotlightTargetUi = spotlightPoint;
		controlTest.spotlightRadius = 180;
		// This step's action fires the player's shot.
		controlTest.action = player.Shoot;
		steps.Add(controlTest);

		return steps;
	}

	protected override void UpdateGui() {
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);
		// Writing the clamped value back keeps the stored energy in 0..1, not just the bar.
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}

	void Update() {
		CheckBackPressed();
		Util.SetLocalPosX(transform, player.transform.position.x + camLookAhead);

		if (playing) {
			// The remaining distance to 1 shrinks by about 0.2% per second, so progress rises
			// quickly at first and then ever more slowly without reaching 1. At that rate the
			// remaining part halves roughly every 347 seconds.
			float remaining = 1 - progress;
			remaining *= 1 - 0.002f * Time.deltaTime;
			progress = 1 - remaining;

			// Checked every frame while playing, so a hit that takes energy to zero or below ends
			// the game on the next Update.
			if (energy <= 0) {
				player.OnGameOver();
				GameOver();
			}

			UpdateGui();
		}
	}

	protected override void PreparePlayField() {
		player.OnRestart();
	}

	protected override void PlayGame() {
		Util.RunCoroutine(SpawnHazards(), gameObject);
		Util.RunCoroutine(SpawnEnemies(), gameObject);
		player.OnStart();
	}

	/// <summary>
	/// Hits that arrive while not playing are ignored completely.
	/// </summary>
	public void OnHit(GameHitDesc hit) {
		if (!playing) {
			return;
		}

		energy += hit.energyChange;
		score += hit.points;

		// Recurring bad hits, the ones from ongoing contact, stay silent and do not vibrate, so
		// continuous overlap does not repeat the feedback every update.
		if (hit.goodHit && hit.boon) {
			audioSource.PlayOneShot(boonSound);
		} else if (!hit.goodHit && !hit.recurring) {
			audioSource.PlayOneShot(hitSound);
			Handheld.Vibrate();
		}

		// The floating label appears only on the first contact, not on each recurring drain.
		if (!hit.recurring) {
			ShowPlusOne(hit.goodHit, hit.points, hit.position);
		}

		UpdateGui();
	}
}
