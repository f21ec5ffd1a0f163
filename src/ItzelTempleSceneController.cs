/*
 * Runs the temple mini-game in stages. Each stage activates some crystals, types them and has
 * every ring arrange its pillars, then the doors open. Update drains energy so a full bar lasts 30
 * seconds and ends the game at zero. Once every active crystal is charged, it plays a sound,
 * restores half a bar, scores the stage, raises progress and starts an intermission that closes
 * the doors and sets up the next stage. After the tutorial dialog, three scripted stages on the
 * middle ring run first and score nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class ItzelTempleSceneController : GameSceneController 
{
	const float stageDuration = 30f;
	public const int scorePerCrystal = 25;

	bool playTutorialStages;
	int currentTutorialStage;

	public ItzelTempleRingController[] rings;
	public ItzelTempleTargetController[] crystals;

	public RectTransform doorLeft;
	public RectTransform doorRight;

	AudioSource audioSource;

	void Awake()
	{
		audioSource = GetComponent<AudioSource>();
		ui = Util.FindUI().transform;
	}

	void Start()
	{
		InitScene();
		prevScene = Util.PrevStudioScene();

		StartTutorialIfNeeded();

		gameMenu.SetTitle("game_itzel_temple");
		
		var settings = GameController.instance.persistence.scoreSettings;
		var score = settings.GetScoreOrCreate(scene.Name()).score;
		gameMenu.SetTopScore(score);

		energyBar.Setup();

		scoreLabel.text = string.Empty;

		// wide 43 aspect
		if (Util.ScreenHas43Aspect())
			Camera.main.fieldOfView = 75;

		foreach (var crystal in crystals)
			crystal.gameObject.SetActive(false);
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		var steps = new List<TutorialStep>();
		var step = new TutorialStep();

		step.balloonSteps = new BalloonStep[]
		{
			BalloonStep.Build("tutorial_itzelTemple.message1", "itzelTemple_owl_1"),
			BalloonStep.Build("tutorial_itzelTemple.message2", "itzelTemple_owl_2"),
			BalloonStep.Build("tutorial_itzelTemple.message3", "itzelTemple_owl_3"),
			BalloonStep.Build("tutorial_itzelTemple.message4", "itzelTemple_owl_4")
		};
		steps.Add(step);
		// Scripted stages start only when the tutorial dialog ends.
		tutorial.onTutorialEnd += StartTutorialStages;

		return steps;
	}

	protected override void PlayGame()
	{
		if (playTutorialStages)
			SetupTutorialStage();
		else
			SetupStage();
		SlideDoors(true);
	}

	protected override void UpdateGui()
	{
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);

		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}

	void Update()
	{
		CheckBackPressed();

		if (!playing)
			return;

		// gui energy
		energy -= Time.deltaTime / stageDuration;
		if (energy <= 0)
		{
			// Returns before clamping, so game over happens as soon as energy reaches zero.
			GameOver();
			return;
		}

		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
		
		// check completion
		var charged = true;
		foreach (var crystal in crystals)
			if (crystal.gameObject.activeSelf && !crystal.charged)
			{
				charged = false;
				break;
			}

		if (charged)
		{
			audioSource.Play();
			Handheld.Vibrate();

			// Clearing playing stops this completion check from firing again until the
			// intermission sets playing back.
			playing = false;
			energy += .5f;
			Util.RunCoroutine(StageIntermissionCr(), gameObject);

			if (playTutorialStages)
			{
				currentTutorialStage++;
				// After the third scripted stage, later stages are random.
				if (currentTutorialStage == 3)
					playTutorialStages = false;
			}
			else
			{
				var crystalsGood = 0;
				foreach (var crystal in crystals)
					if (crystal.gameObject.activeSelf)
					{
						crystalsGood++;
						ShowPlusOne(true, scorePerCrystal, crystal.transform.position);
					}
				score += crystalsGood * scorePerCrystal;
				// Progress closes 3% of its gap to 1 each stage: 0 becomes 0.03, then 0.0591.
				progress = 1f - (1f - progress) * .97f;
			}

			UpdateGui();
		}
	}

	void StartTutorialStages()
	{
		playTutorialStages = true;
	}

	void SetupTutorialStage()
	{
		var types = new ItzelTempleTargetType[crystals.Length];
		// Stage 0 blocks only pillars 7 and 8 for a Keep crystal; stage 1 fills all but 6 to 9;
		// stage 2 repeats stage 0 with a Dark crystal added.
		switch (currentTutorialStage)
		{
			case 0:
				types[1] = ItzelTempleTargetType.Keep;
				rings[1].SetupTutorial(false, 7, 8);
				break;
			case 1:
				types[1] = ItzelTempleTargetType.Once;
				types[5] = ItzelTempleTargetType.Keep;
				rings[1].SetupTutorial(true, 6, 7, 8, 9);
				break;
			case 2:
				types[1] = ItzelTempleTargetType.Keep;
				types[5] = ItzelTempleTargetType.Dark;
				rings[1].SetupTutorial(false, 7, 8);
				break;
		}

		for (int i = 0; i < crystals.Length; i++)
			if (types[i] != ItzelTempleTargetType.None)
			{
				crystals[i].gameObject.SetActive(true);
				crystals[i].Setup(types[i]);
			}
			else
				crystals[i].gameObject.SetActive(false);

		// Rings are reset so the scripted pillar indices sit at fixed positions.
		for (int i = 0; i < rings.Length; i++)
			rings[i].transform.localEulerAngles = Vector3.zero;

		rings[0].SetupTutorial(false);
		rings[2].SetupTutorial(false);
	}

	void SetupStage()
	{
		// Progress 0 gives 2 to 4 active crystals; progress 1 gives 5 to 7.
		var activeCrystalCount = Mathf.RoundToInt(progress * 3) + Random.Range(2, 5);
		var activeCrystals = new List<bool>();
		for (int i = 0; i < crystals.Length; i++)
			activeCrystals.Add(i < activeCrystalCount);
		activeCrystals.Shuffle();

		var types = new ItzelTempleTargetType[rings.Length][];
		for (int i = 0; i < rings.Length; i++)
			types[i] = new ItzelTempleTargetType[crystals.Length + 1];

		for (int i = 0; i < crystals.Length; i++)
		{
			var crystal = crystals[i];
			var active = activeCrystals[i];

			crystal.gameObject.SetActive(active);
			crystal.Setup(progress);
			if (!active)
				continue;

			switch (crystal.type)
			{
				case ItzelTempleTargetType.Dark:
					// A Dark crystal is given to one random ring; the other rings treat that slot
					// as None and fill its pillars randomly.
					types[Util.RandomInt(rings.Length)][i + 1] = crystal.type;
					continue;
				default:
					for (int j = 0; j < rings.Length; j++)
						types[j][i + 1] = crystal.type;
					break;
			}
		}

		for (int i = 0; i < rings.Length; i++)
			rings[i].Setup(types[i], progress);
	}

	IEnumerator<float> StageIntermissionCr()
	{
		// Waits 1 second, closes the doors, waits another 1.5 seconds for them to close, then sets
		// up the next stage.
		yield return Timing.WaitForSeconds(1f);
		SlideDoors(false);
		yield return Timing.WaitForSeconds(1.5f);
		playing = true;
		PlayGame();
	}

	protected override void ClearPlayField()
	{
		SlideDoors(false);
		currentTutorialStage = 0;
	}

	void SlideDoors(bool open)
	{
		// Opening moves each door 700 units outward; closing brings it back to 230.
		var dist = open ? 700 : 230;
		LeanTween.moveX(doorLeft, -dist, 1f).setEaseInSine();
		LeanTween.moveX(doorRight, dist, 1f).setEaseInSine();

		// Opening raises light intensity from 0 to 1; closing lowers it.
		var start = open ? 0 : 1;
		LeanTween.value(start, 1 - start, 1)
			.setOnUpdate(UpdateAmbientLight);
	}

	void UpdateAmbientLight(float intensity)
	{
		// Ambient light ranges from 25% gray when dark to 75% gray when lit.
		RenderSettings.ambientLight = Color.Lerp(Color.black, Color.white, 0.25f + intensity / 2f);
	}
}
