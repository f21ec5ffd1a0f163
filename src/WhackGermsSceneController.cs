/*
 * Runs the whack-the-germs game. Germs and occasional friendly owls pop from random free holes.
 * Hits change energy and score by the hit's values, each missed germ costs 0.1 energy, and the
 * game ends once energy reaches zero. Each wave's show time shrinks by 0.25%, pushing progress
 * toward 1. A four-step tutorial animates the energy bar and uses scripted coroutines to
 * demonstrate a germ and an owl on a dedicated hole.
 */
using UnityEngine;
using System.Collections.Generic;

public class WhackGermsSceneController : GameSceneController
{
	public WhackGermHoleController[] holes;
	public WhackGermHoleController tutorialHole;

	private AssetsIndexController assetsIndex;
	private AudioSource audioSource;
	private int lastSoundIndex;

	void Awake()
	{
		assetsIndex = Util.FindAssetsIndex();
		audioSource = GetComponent<AudioSource>();
	}

	void Start()
	{
		InitScene();
		prevScene = Util.PrevStudioScene();
		StartTutorialIfNeeded();
		gameMenu.SetTitle("game_germs");

		ScoreSettings scores = GameController.instance.persistence.scoreSettings;
		// The stored high score is looked up under the scene's name, and a record is created if
		// none exists.
		int highScore = scores.GetScoreOrCreate(ScenesMethods.Name(scene)).score;
		gameMenu.SetTopScore(highScore);

		energyBar.colors[1] = HeroesMethods.PotionColor(GameController.instance.hero);
		energyBar.Setup();
		scoreLabel.text = string.Empty;

		// When the tutorial ends, the energy bar refills, whether or not the first step's fill
		// already ran.
		tutorial.onTutorialEnd += TutorialFillEnergy;
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		List<TutorialStep> list = new List<TutorialStep>();
		TutorialStep step;
		step = new TutorialStep();
		step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_whackGerms.message1", "whackGerms_owl_1") };
		step.action = TutorialFillEnergy;
		list.Add(step);
		step = new TutorialStep();
		// Centres the spotlight one unit above the demo hole.
		step.spotlightTarget = tutorialHole.transform.position + new Vector3(0, 1, 0);
		step.spotlightRadius = 160;
		step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_whackGerms.message2", "whackGerms_owl_2") };
		step.action = TutorialShowGerm;
		list.Add(step);
		step = new TutorialStep();
		step.spotlightTarget = tutorialHole.transform.position + new Vector3(0, 1, 0);
		step.spotlightRadius = 160;
		step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_whackGerms.message3", "whackGerms_owl_3") };
		step.action = TutorialShowOwl;
		list.Add(step);
		step = new TutorialStep();
		step.spotlightTargetUi = energyBar.transform.position;
		step.spotlightSize = new Vector2(100, 340);
		step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_whackGerms.message4", "whackGerms_owl_4") };
		step.action = TutorialDepleteEnergy;
		list.Add(step);
		return list;
	}

	private void TutorialShowGerm()
	{
		// Stops any earlier demo coroutine on this object so that only one scripted germ or owl
		// plays at a time.
		Util.KillCoroutines(gameObject);
		Util.RunCoroutine(TutorialShow(false), gameObject);
	}

	private void TutorialShowOwl()
	{
		Util.KillCoroutines(gameObject);
		Util.RunCoroutine(TutorialShow(true), gameObject);
	}

	IEnumerator<float> TutorialShow(bool friendly)
	{
		// Resets the hole, waits 1 s, shows it for 2 s, then hits it automatically to demonstrate
		// a hit.
		tutorialHole.Reset();
		yield return MovementEffects.Timing.WaitForSeconds(1);
		tutorialHole.friendly = friendly;
		tutorialHole.timing = 2;
		tutorialHole.Show();
		yield return MovementEffects.Timing.WaitForSeconds(2);
		tutorialHole.Hit();
	}

	private void TutorialDepleteEnergy()
	{
		Util.KillCoroutines(gameObject);
		tutorialHole.Reset();
		energyBar.AnimateBar(0, 4);
	}

	private void TutorialFillEnergy()
	{
		energyBar.AnimateBar(1, 2);
		blackMask.spotlight.ChangeSpotlightSize(Vector2.zero);
	}

	protected override void ClearPlayField()
	{
		foreach (WhackGermHoleController h in holes)
		{
			h.Reset();
		}
	}

	public void OnMiss(bool friendly)
	{
		if (!playing) { return; }

		// Missing a friendly owl costs nothing.
		if (friendly) { return; }
		energy -= 0.1f;
		UpdateGui();
	}

	public void OnHit(GameHitDesc hit)
	{
		if (!playing) { return; }

		energy += hit.energyChange;
		score += hit.points;
		UpdateGui();
		int soundIndex = Random.Range(0, assetsIndex.sounds.Length);
		// Avoids repeating the previous sound. With 4 sounds, a roll of 2 after 2 becomes 3, and 3
		// after 3 wraps to 0.
		if (soundIndex == lastSoundIndex) { soundIndex = (soundIndex + 1) % assetsIndex.sounds.Length; }
		lastSoundIndex = soundIndex;
		audioSource.PlayOneShot(assetsIndex.sounds[soundIndex]);
	}

	protected override void UpdateGui()
	{
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);
		// Clamps energy into 0..1 and writes the clamped value back, so hits cannot push it past a
		// full bar.
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}

	bool OwlShowing()
	{
		foreach (WhackGermHoleController h in holes)
		{
			if (h.showing && h.friendly) { return true; }
		}
		return false;
	}

	protected override void PlayGame()
	{
		Util.RunCoroutine(PlayWaves(), gameObject);
	}

	IEnumerator<float> PlayWaves()
	{
		while (true)
		{
			// Energy is checked at the start of each wave, so game over can lag the last miss by
			// up to one wave delay.
			if (energy <= 0)
			{
				GameOver();
				yield break;
			}
			// Each pass shortens timing by 0.25%: progress 0 gives timing 1, then 0.9975 with
			// progress 0.0025.
			float timing = 1 - progress;
			WhackGermHoleController hole = RandomFreeHole();
			// When every hole is busy, the wave is skipped, but the delay and speed-up still
			// apply.
			if (hole != null)
			{
				// A hole is friendly only when no owl is already showing and Util.RandomBool(4)
				// returns true.
				hole.friendly = !OwlShowing() && Util.RandomBool(4);
				hole.timing = timing;
				hole.Show();
			}
			float timeBeforeNextWave = Util.RandomInNeighbourhood(timing, 0.5f);
			yield return MovementEffects.Timing.WaitForSeconds(timeBeforeNextWave);
			timing *= 0.9975f;
			progress = 1 - timing;
		}
	}

	WhackGermHoleController RandomFreeHole()
	{
		// Scans from a random start and wraps around. With 5 holes and start 3, it checks 3, 4, 0,
		// 1, 2 and returns the first hole not showing, or null.
		int index = Random.Range(0, holes.Length);
		for (int i = 0; i < holes.Length; i++)
		{
			int newIndex = (index + i) % holes.Length;
			WhackGermHoleController h = holes[newIndex];
			if (!h.showing) { return h; }
		}

		return null;
	}
}
