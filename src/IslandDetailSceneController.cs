/*
 * Shows a carousel of islands with animated sea layers, starting at the island of the selected
 * hero. Prev/next buttons and swipes rotate the carousel with wrap-around, and an animating flag
 * cleared after one second blocks overlapping moves. Picking an island stores it as the current
 * hero and fades to that island's scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandDetailSceneController : SceneController, ISwipeControllerListener {
	public IslandSeaMoveController[] seas;
	public IslandSlideController[] islands;
	public RectTransform prev;
	public RectTransform next;
	/// <summary>
	/// Index into islands; also used to pick which island slides out on the next move.
	/// </summary>
	private int currentIslandIndex;
	/// <summary>
	/// Set at the start of each move and cleared by EndAnimating after one second, so taps or
	/// swipes during a slide are ignored.
	/// </summary>
	private bool animating = false;

	private void Start() {
		InitScene();
		StartTutorialIfNeeded();
		Setup();
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();

		var step1 = new TutorialStep();
		step1.balloonSteps = new [] {
			BalloonStep.Build("tutorial_islandDetail.message1", "islandDetail_owl_1")
		};
		step1.spotlightTarget = new Vector2(-7.0f, 0.0f);
		step1.spotlightSize = new Vector2(450.0f, 500.0f);
		steps.Add(step1);

		var step2 = new TutorialStep();
		step2.balloonSteps = new [] {
			BalloonStep.Build("tutorial_islandDetail.message2", "islandDetail_owl_2")
		};
		step2.spotlightTarget = new Vector2(7.5f, 1.0f);
		step2.spotlightRadius = 350.0f;
		steps.Add(step2);

		var step3 = new TutorialStep();
		step3.balloonSteps = new [] {
			BalloonStep.Build("tutorial_islandDetail.message3", "islandDetail_owl_3")
		};
		step3.spotlightTarget = new Vector2(7.5f, 0.0f);
		// The third step runs the tutorial's drag demonstration, hinting that islands can be
		// swiped.
		step3.action = tutorial.DragTutorial;
		steps.Add(step3);

		return steps;
	}

	private void Setup() {
		// set the starting island according to starting hero
		switch(GameController.instance.selectedHeroIsland) {
		case Heroes.Brave:
			currentIslandIndex = 2;
			break;
		case Heroes.Lilla:
			currentIslandIndex = 5;
			break;
		case Heroes.Lunetta:
			currentIslandIndex = 1;			
			break;
		case Heroes.Wata:
			currentIslandIndex = 0;
			break;
		case Heroes.Ultra:
			currentIslandIndex = 4;
			break;
		case Heroes.Itzel:
			currentIslandIndex = 3;
			break;
		// Unmatched values such as no hero leave the index at its default 0.
		default:
			break;
		}
	
		islands[currentIslandIndex].Select();
	}

	public void GoToPrev() {
		if (animating) return;
		animating = true;

		int prevIndex = currentIslandIndex - 1;
		// Wraps from the first island to the last, e.g. with 6 islands index 0 goes to 5.
		if (prevIndex < 0) {
			prevIndex = islands.Length - 1;
		} 

		islands [prevIndex].SlideInLeft ();
		islands [currentIslandIndex].SlideOutRight ();

		currentIslandIndex = prevIndex;

		HideButtons ();
		foreach (IslandSeaMoveController sea in seas) {
			sea.SlideRight ();	
		}

		// Invoke finds EndAnimating by name, so renaming that method silently leaves the carousel
		// locked.
		Invoke ("EndAnimating", 1.0f);
	}

	private void HideButtons() {
		HideButton (prev, -50.0f);
		HideButton (next, 50.0f);
	}

	private void HideButton(RectTransform button, float offset) {
		// Tweens the button to the given x offset and, ping-ponging over two repeats, back again,
		// so both buttons are out of the way during the one-second slide.
		LeanTween.moveX(button, offset, 0.5f)
				.setEaseInQuad()
				.setRepeat(2)
				.setLoopPingPong();
	}

	public void GoToNext() {
		if (animating) return;
		animating = true;

		int nextIndex = currentIslandIndex + 1;
		// Wraps from the last island back to 0.
		if (nextIndex == islands.Length) {
			nextIndex = 0;
		} 

		islands [nextIndex].SlideInRight ();
		islands [currentIslandIndex].SlideOutLeft ();

		currentIslandIndex = nextIndex;

		HideButtons ();
		foreach (IslandSeaMoveController sea in seas) {
			sea.SlideLeft ();	
		}

		Invoke ("EndAnimating", 1.0f);
	}

	private void EndAnimating() {
		animating = false;
	}

	public void GoToIslandBrave() {
		GoToIsland(Heroes.Brave);
	}

	public void GoToIslandLilla() {
		GoToIsland(Heroes.Lilla);
	}

	public void GoToIslandLunetta() {
		GoToIsland(Heroes.Lunetta);
	}

	public void GoToIslandWata() {
		GoToIsland(Heroes.Wata);
	}

	public void GoToIslandUltra() {
		GoToIsland(Heroes.Ultra);
	}

	public void GoToIslandItzel() {
		GoToIsland(Heroes.Itzel);
	}

	public void GoToIsland(Heroes hero) {
		AnalyticsUtil.Track("island clicked", new Dictionary<string, object>(){{"hero", HeroesMethods.Name(hero)}});
		GameController.instance.hero = hero;
		FadeToScene(HeroesMethods.Island(hero));
	}

	/// <summary>
	/// A left swipe moves forward and a right swipe moves back, matching the slide directions used
	/// by GoToNext and GoToPrev.
	/// </summary>
	public void SwipeLeft() {
		GoToNext();
	}

	public void SwipeRight() {
		GoToPrev();
	}
}
