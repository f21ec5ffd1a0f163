using System.Collections.Generic;
using UnityEngine;
using MovementEffects;
using Lean.Touch;

/// <summary>
/// Wata's dojo: a finger held down charges a star in the hand, lifted it throws the star at the
/// touched point. Waves of sliding target panels and tilted logs come one after another; hits give
/// points and energy, which otherwise drains until the round ends.
/// </summary>
public class WataDojoSceneController : GameSceneController
{
	const float roundDuration = 30f;	// seconds for a full energy bar to drain
	const float chargeTime = 1f;		// seconds of holding for a full-strength throw
	const float aimDistance = 30f;		// a touch on nothing aims this far down the ray

	public WataDojoPanelController panelPrefab;
	public WataDojoPanelController friendlyPanelPrefab;
	public WataDojoLogController logPrefab;
	public WataDojoStarController starPrefab;

	public Transform hand;
	public Transform[] panelRows;
	public Transform[] logSpots;
	public AudioClip hitSound;

	AudioSource audioSource;
	WataDojoStarController star;
	LeanFinger finger;
	float chargeStart;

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

		gameMenu.SetTitle("game_wata_dojo");
		var settings = GameController.instance.persistence.scoreSettings;
		gameMenu.SetTopScore(settings.GetScoreOrCreate(scene.Name()).score);

		energyBar.Setup();
		scoreLabel.text = string.Empty;
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		var steps = new List<TutorialStep>();
		var step = new TutorialStep();
		step.balloonSteps = new[]
		{
			BalloonStep.Build("tutorial_wataDojo.message1", "wataDojo_owl_1"),
			BalloonStep.Build("tutorial_wataDojo.message2", "wataDojo_owl_2"),
			BalloonStep.Build("tutorial_wataDojo.message3", "wataDojo_owl_3")
		};
		steps.Add(step);
		return steps;
	}

	void Update()
	{
		CheckBackPressed();

		if (!playing)
			return;

		energy -= Time.deltaTime / roundDuration;
		if (energy <= 0)
		{
			UpdateGui();
			GameOver();
			return;
		}
		energyBar.value = energy;

		UpdateThrow();
	}

	void UpdateThrow()
	{
		if (finger == null)
		{
			// A star is readied only by a finger that touches down during play.
			var fingers = LeanTouch.GetFingers(true, 1);
			if (fingers.Count > 0 && fingers[0].Down)
			{
				finger = fingers[0];
				chargeStart = Time.time;
				star = Instantiate(starPrefab, hand.position, hand.rotation, transform);
			}
		}
		else if (finger.Up)
		{
			// The star held in the hand is kinematic; it flies once let go.
			star.GetComponent<Rigidbody>().isKinematic = false;
			star.Shoot(ChargeAmount(), AimAt());
			finger = null;
			star = null;
		}
		else
		{
			// The star gets its parts in its Start, so it charges from the frame after it appears.
			star.Charge(ChargeAmount());
		}
	}

	float ChargeAmount()
	{
		return Mathf.Clamp01((Time.time - chargeStart) / chargeTime);
	}

	Vector3 AimAt()
	{
		var ray = finger.GetRay();
		RaycastHit hit;
		if (Physics.Raycast(ray, out hit))
			return hit.point;
		return ray.GetPoint(aimDistance);
	}

	public void OnHit(GameHitDesc hit)
	{
		if (!playing)
			return;

		// The target shows its own points.
		energy += hit.energyChange;
		score += hit.points;
		audioSource.PlayOneShot(hitSound);
		UpdateGui();
	}

	protected override void PlayGame()
	{
		Util.RunCoroutine(PlayWaves(), gameObject);
	}

	IEnumerator<float> PlayWaves()
	{
		while (true)
		{
			ClearWave();
			SpawnWave();
			// Waves grow shorter as progress rises, from 10 s to 5 s.
			yield return Timing.WaitForSeconds(Mathf.Lerp(10f, 5f, progress));
			progress = 1f - (1f - progress) * .9f;
		}
	}

	void SpawnWave()
	{
		foreach (var row in panelRows)
		{
			// Friendly panels show up as progress rises, at most one in two.
			var prefab = Random.value < progress / 2f ? friendlyPanelPrefab : panelPrefab;
			var panel = Instantiate(prefab, row.position, row.rotation, transform);
			// The prefab's limits are offsets from the row.
			panel.leftMoveLimit += row.position;
			panel.rightMoveLimit += row.position;
			panel.initialMove = Random.value;
			panel.timing = Mathf.Lerp(6f, 3f, progress);
			panel.Setup();
		}

		// No logs at first, then up to one on every spot.
		var logs = Mathf.RoundToInt(progress * logSpots.Length);
		for (int i = 0; i < logs; i++)
		{
			var log = Instantiate(logPrefab, logSpots[i].position, logSpots[i].rotation, transform);
			log.timing = 1f - progress;
			log.Setup();
		}
	}

	void ClearWave()
	{
		// Stars stuck in a panel or a log go with it; those that missed go too.
		foreach (var panel in GetComponentsInChildren<WataDojoPanelController>())
			Destroy(panel.gameObject);
		foreach (var log in GetComponentsInChildren<WataDojoLogController>())
			Destroy(log.gameObject);
		foreach (var s in GetComponentsInChildren<WataDojoStarController>())
			if (s != star)
				Destroy(s.gameObject);
	}

	protected override void ClearPlayField()
	{
		ClearWave();
		if (star != null)
			Destroy(star.gameObject);
		finger = null;
		star = null;
	}

	protected override void UpdateGui()
	{
		scoreLabel.text = Util.Localize("game_score") + ": " + Util.Format(score);
		energy = Mathf.Clamp01(energy);
		energyBar.value = energy;
	}
}
