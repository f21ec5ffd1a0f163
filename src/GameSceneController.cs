using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The base of the mini-games: a round starts from the game menu's Play button with ClearPlayField,
/// PreparePlayField, a moment to get ready, then PlayGame; GameOver stops the round, keeps a new
/// top score and shows the menu again. progress is kept from one round to the next.
/// </summary>
public abstract class GameSceneController : SceneController {

	public GameMenuController gameMenu;
	public EnergyBarController energyBar;
	public EnergyBarController powerBar;
	public Text scoreLabel;
	public PlusOneController plusOnePrefab;
	public float getReadyTime = 2.5f;

	[HideInInspector]
	public float energy;
	[HideInInspector]
	public float power;
	[HideInInspector]
	public float progress;
	[HideInInspector]
	public int score;
	[HideInInspector]
	public bool playing;

	protected Transform ui;
	protected float initialPower;

	protected abstract void PlayGame();

	protected abstract void UpdateGui();

	protected virtual void PreparePlayField() {
	}

	protected virtual void ClearPlayField() {
	}

	protected override void InitScene() {
		base.InitScene();
		if (ui == null) {
			ui = Util.FindUI().transform;
		}
		if (tutorial != null) {
			tutorial.onTutorialEnd += ShowMenu;
		}
		// Runs after the game's Start, which decides whether the tutorial plays first.
		Invoke("ShowMenuUnlessTutorial", 0);
	}

	void ShowMenuUnlessTutorial() {
		if (tutorial == null || tutorial.steps == null || tutorial.steps.Count == 0) {
			ShowMenu();
		}
	}

	void ShowMenu() {
		if (!playing && !gameMenu.visible) {
			gameMenu.Appear();
		}
	}

	/// <summary>
	/// The game menu's Play button.
	/// </summary>
	public void Play() {
		if (playing) {
			return;
		}
		gameMenu.Disappear();
		ClearPlayField();
		PreparePlayField();
		energy = 1;
		power = initialPower;
		score = 0;
		UpdateGui();
		Util.RunCoroutine(StartRound(), gameObject);
	}

	IEnumerator<float> StartRound() {
		yield return MovementEffects.Timing.WaitForSeconds(getReadyTime);
		playing = true;
		PlayGame();
	}

	protected void GameOver() {
		playing = false;
		Util.KillCoroutines(gameObject);

		ScoreSettings scores = GameController.instance.persistence.scoreSettings;
		ScoreData record = scores.GetScoreOrCreate(scene.Name());
		if (score > record.score) {
			record.score = score;
			scores.Save();
		}
		gameMenu.SetTopScore(record.score);
		ShowMenu();
	}

	/// <summary>
	/// A "+N" that rises from the point, or the bad-hit word.
	/// </summary>
	public void ShowPlusOne(bool goodHit, int points, Vector3 position) {
		PlusOneController plusOne = Instantiate(plusOnePrefab, ui);
		plusOne.SetWorldPosition(position);
		plusOne.Setup();
		if (goodHit) {
			plusOne.goodHitPoints = points;
		} else {
			plusOne.badHitPoints = points;
		}
		plusOne.AppearAndFade(goodHit, true);
	}

	protected void CheckBackPressed() {
		if (Input.GetKeyDown(KeyCode.Escape) && !transitionInProgress) {
			GoBack();
		}
	}

	/// <summary>
	/// The back key also in the games without an Update of their own; a second check in the same
	/// frame finds the transition already going.
	/// </summary>
	void LateUpdate() {
		CheckBackPressed();
	}
}
