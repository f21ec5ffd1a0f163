/*
 * Runs the jumper game scene on top of the shared game-scene base class. On start it sets up the
 * tutorial, menu title and high score, the bars and the tree playfield, and raises gravity. Each
 * frame while playing it refreshes the score, energy and power display, then ends the game once
 * energy is used up. The playfieldReady flag links the overrides: PlayGame clears it,
 * PreparePlayField rebuilds the tree and sets it, and ClearPlayField resets the player and tree
 * only while it is clear. IncreaseProgress is called by the tree on every landing and raises the
 * progress that drives layer difficulty.
 */
using UnityEngine;
using System.Collections.Generic;

public class UltraJumperSceneController : GameSceneController
{
	public UltraJumperTreeController tree;
	public UltraJumperPlayerController player;
	bool playfieldReady;

	public static int panelPoints = 100;
	public static int layerPoints = 5;

	void Awake()
	{
		ui = Util.FindUI().transform;
	}

	void Start()
	{
		InitScene();
		prevScene = Util.PrevStudioScene();
		StartTutorialIfNeeded();

		gameMenu.SetTitle("game_ultra_jumper");
		var scoreSettings = GameController.instance.persistence.scoreSettings;
		var record = scoreSettings.GetScoreOrCreate(scene.Name());
		var highscore = record.score;
		gameMenu.SetTopScore(highscore);

		energyBar.Setup();
		powerBar.Setup();
		scoreLabel.text = string.Empty;

		initialPower = 1.0f;

		PreparePlayField();
		// Physics.gravity is global, so this stronger pull applies to every rigidbody in the
		// scene.
		Physics.gravity = new Vector3(0f, -15f, 0f);
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		var steps = new List<TutorialStep>();

		var tutStep = new TutorialStep();
		tutStep.balloonSteps = new[]
		{
			BalloonStep.Build("tutorial_ultraJumper.message1", "ultraJumper_owl_1"),
			BalloonStep.Build("tutorial_ultraJumper.message2", "ultraJumper_owl_2"),
			BalloonStep.Build("tutorial_ultraJumper.message3", "ultraJumper_owl_3")
		};
		steps.Add(tutStep);
		return steps;
	}

	void Update()
	{
		CheckBackPressed();

		if (playing)
		{
			UpdateGui();

			// UpdateGui runs first and clamps energy, so any negative energy reaches this check as
			// exactly 0.
			if (energy <= 0)
			{
				GameOver();
			}
		}
	}

	protected override void PreparePlayField()
	{
		if (!playfieldReady)
		{
			tree.Setup();
			playfieldReady = true;
		}
	}

	protected override void ClearPlayField()
	{
		if (!playfieldReady)
		{
			player.Reset();
			tree.Clear();
		}
	}

	protected override void PlayGame()
	{
		power = 1f;
		playfieldReady = false;
	}

	protected override void UpdateGui()
	{
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);
		// Energy is clamped and written back, so the bar and the game-over check both see a value
		// in 0..1.
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
		powerBar.value = power;
	}

	public void IncreaseProgress()
	{
		// Each call closes 0.8% of the gap to 1: 0 becomes 0.008, and 0.5 becomes 0.504, so
		// progress creeps toward 1.
		progress = 1f - (1f - progress) * 0.992f;
	}
}
