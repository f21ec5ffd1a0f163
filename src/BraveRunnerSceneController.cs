/*
 * Runs the runner mini-game: Start wires the tutorial, top score and energy bar, then drains
 * energy while playing and ends the game when it runs out. OnHit turns hit reports into energy,
 * score, sound and vibration. Blocks take their layout from a config queue: SetupPlayFieldQueue
 * seeds five configs, and each SetupBlock call dequeues one and, when the queue empties, appends
 * follow-ups derived from it. ScrollPlayfield moves skyline, sea and blocks at different rates for
 * parallax, and playfieldReady stops PreparePlayField from reseeding a queue that is still fresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class BraveRunnerSceneController : GameSceneController
{
	public BraveRunnerPlayerController player;
	public BraveRunnerBlockController[] blocks;
	public Queue<BraveRunnerBlockConfig> blocksQueue;
	public BackgroundScrollController skyline;
	public BackgroundScrollController sea;

	bool playfieldReady;

	public AudioClip hitSound;
	public AudioClip boonSound;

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

		// The player stands up only once the tutorial ends.
		tutorial.onTutorialEnd += player.StandUp;

		StartTutorialIfNeeded();
		
		gameMenu.SetTitle("game_brave_runner");
		
		var settings = GameController.instance.persistence.scoreSettings;
		var score = settings.GetScoreOrCreate(scene.Name()).score;
		gameMenu.SetTopScore(score);

		energyBar.Setup();

		scoreLabel.text = string.Empty;

		// The queue must exist before seeding, and each block then consumes one config, so five
		// blocks take all five seeded entries.
		blocksQueue = new Queue<BraveRunnerBlockConfig>();
		SetupPlayFieldQueue();
		foreach (var block in blocks)
			SetupBlock(block);
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		var steps = new List<TutorialStep>();
		var step = new TutorialStep();
		step.balloonSteps = new BalloonStep[]
		{
			BalloonStep.Build("tutorial_braveRunner.message1", "braveRunner_owl_1")
		};
		// Spotlights a point two units above the player.
		step.spotlightTarget = (Vector2)player.transform.position + Vector2.up * 2f;
		step.spotlightRadius = 200f;
		step.action = PreparePlayField;
		steps.Add(step);

		step = new TutorialStep();
		step.balloonSteps = new BalloonStep[]
		{
			BalloonStep.Build("tutorial_braveRunner.message2", "braveRunner_owl_2")
		};
		step.spotlightTarget = (Vector2)player.transform.position + Vector2.up * 2f;
		step.spotlightRadius = 200f;
		step.action = player.Jump;
		steps.Add(step);

		step = new TutorialStep();
		step.balloonSteps = new BalloonStep[]
		{
			BalloonStep.Build("tutorial_braveRunner.message3", "braveRunner_owl_3")
		};
		step.spotlightTarget = (Vector2)player.transform.position + Vector2.up * 2f;
		step.spotlightRadius = 200f;
		step.action = player.Slide;
		steps.Add(step);

		return steps;
	}

	protected override void UpdateGui()
	{
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);

		// Clamping writes back into energy, so boons cannot bank energy above a full bar.
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}

	public void ScrollPlayfield(float bgSpeed)
	{
		skyline.OffsetX(bgSpeed * .25f);
		// The sea adds the frame time, so it keeps drifting even when bgSpeed is zero.
		sea.OffsetX(bgSpeed * 1.25f + Time.deltaTime);
		foreach (var block in blocks)
			block.OffsetX(bgSpeed);
	}

	void Update()
	{
		CheckBackPressed();

		if (playing)
		{
			// At 0.01 per second, a full bar lasts 100 seconds without boons.
			energy -= Time.deltaTime * .01f;
			if (energy <= 0f)
			{
				// Progress keeps the run's speed, capped at 4, and PlayGame uses it as the next
				// starting speed; for example, a speed of 5.3 is stored as 4.
				progress = Mathf.Min(player.speed, 4f);
				GameOver();
			}

			UpdateGui();
		}
	}

	protected override void PreparePlayField()
	{
		if (!playfieldReady)
		{
			SetupPlayFieldQueue();
			// With the five seeded configs this passes 5 × 7.5 = 37.5.
			player.GetReady(blocksQueue.Count * 7.5f, 2.5f);
		}
	}

	protected override void PlayGame()
	{
		// A progress below 1 is raised so the player never starts slower than speed 1.
		if (progress < 1f)
			progress = 1f;
		player.speed = progress;		
		// Cleared so the next PreparePlayField reseeds the queue.
		playfieldReady = false;
	}

	public void OnHit(GameHitDesc hit)
	{
		if (!playing)
			return;

        energy += hit.energyChange;
        score += hit.points;

        if (hit.goodHit)
			audioSource.PlayOneShot(boonSound);
		else
		{
			audioSource.PlayOneShot(hitSound);
			Handheld.Vibrate();
		}

        ShowPlusOne(hit.goodHit, hit.points, player.transform.position);

		UpdateGui();
	}

	public void SetupBlock(BraveRunnerBlockController block)
	{
		var blockConfig = blocksQueue.Dequeue();
		block.config = blockConfig;
		block.Setup();

		// Refills only once the queue is empty: a block with an obstacle queues two derived
		// configs, otherwise one. Each derived config has no obstacle after an obstacle, so a
		// block never has two obstacles in a row.
		if (blocksQueue.Count == 0)
		{
			blocksQueue.Enqueue(new BraveRunnerBlockConfig(blockConfig));

			if (blockConfig.hasObstacle)
				blocksQueue.Enqueue(new BraveRunnerBlockConfig(blockConfig));
		}
	}

	void SetupPlayFieldQueue()
	{
		blocksQueue.Clear();

		var blockConfig = new BraveRunnerBlockConfig(false, false, false);
		blocksQueue.Enqueue(blockConfig);

		blockConfig = new BraveRunnerBlockConfig(false, false, Util.RandomBool());
		blocksQueue.Enqueue(blockConfig);

		blockConfig = new BraveRunnerBlockConfig(false, Util.RandomBool(4), false);
		blocksQueue.Enqueue(blockConfig);

		blockConfig = new BraveRunnerBlockConfig(blockConfig);
		blocksQueue.Enqueue(blockConfig);

		blockConfig = new BraveRunnerBlockConfig(blockConfig);
		blocksQueue.Enqueue(blockConfig);

		playfieldReady = true;
	}

    public override void GoBack()
    {
		// Marked ready so PreparePlayField does not reseed after leaving.
		playfieldReady = true;
        base.GoBack();
    }
}
