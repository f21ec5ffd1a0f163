/*
 * Runs the house scene: on start it sets up the scene and tutorial, starts an endless coroutine of
 * random creak sounds, prepares a non-confirmable alert and tints every label with the hero's
 * panel colour. Three click handlers track an analytics event and fade to the album, gallery or
 * healthy-activities scene, the album only once a building slot holds a customer.
 */
using System;
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class HouseSceneController : SceneController {
	public AudioClip[] creaks;

	private AudioSource audioSource;

	public Image[] labels;

	public AlertDialogController alert;

	private int lastSoundIndex = -1;

	private void Start() {
		InitScene();
		// Going back from the house leads to the island of the currently selected hero.
		prevScene = HeroesMethods.Island(GameController.instance.hero);
		StartTutorialIfNeeded();
		audioSource = GetComponent<AudioSource>();
		Util.RunCoroutine(PlayCreaking(), gameObject);
		// The alert is configured once here and only shown later by OnBookClick when no studio is
		// built.
		alert.messageRes = "alert_albumLocked";
		alert.confirmable = false;
		alert.Setup();
		Color color = HeroesMethods.PanelColor(GameController.instance.hero);
		// Only alpha is overridden, so labels keep the hero hue at half opacity.
		color.a = 0.5f;
		foreach (Image label in labels) {
			label.color = color;
		}
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();
		
		var step1 = new TutorialStep();
		step1.balloonSteps = new [] {
			BalloonStep.Build("tutorial_house.message1", "house_owl_1")
		};
		steps.Add(step1);

		var step2 = new TutorialStep();
		step2.spotlightTarget = new Vector2(1.0f, -4.85f);
		step2.spotlightRadius = 150.0f;
		step2.balloonSteps = new [] {
			BalloonStep.Build("tutorial_house.message2", "house_owl_2"),
			BalloonStep.Build("tutorial_house.message3", "house_owl_3_alt"),
			BalloonStep.Build("tutorial_house.message4", "house_owl_4")
		};
		steps.Add(step2);

		var step3 = new TutorialStep();
		step3.spotlightTarget = new Vector2(-9.1f, 0.0f);
		step3.spotlightRadius = 130.0f;
		step3.balloonSteps = new [] {
			BalloonStep.Build("tutorial_house.message6", "house_owl_6")
		};
		steps.Add (step3);

		var step4 = new TutorialStep();
		step4.spotlightTarget = new Vector2(9.1f, -1.0f);
		step4.spotlightRadius = 130.0f;
		step4.balloonSteps = new [] {
			BalloonStep.Build("tutorial_house.message5", "house_owl_5")
		};
		steps.Add (step4);

		return steps;
	}

	/// <summary>
	/// Loops forever while the host object lives: waits a random delay derived from 3 seconds, then
	/// plays one creak, avoiding the clip played just before.
	/// </summary>
	private IEnumerator<float> PlayCreaking() {
		while (true) {
			var delay = Util.RandomFromXTo2X(3.0f);
			yield return Timing.WaitForSeconds(delay);
			// Unity's integer Random.Range excludes the upper bound, so index falls in 0 to
			// creaks.Length - 1.
			int index = Random.Range (0, creaks.Length);
			if (index == lastSoundIndex) {
				// Shifting to the next clip (wrapping at the end) avoids an immediate repeat; with
				// 3 clips and last = 2, a roll of 2 becomes 0. With a single clip it stays 0.
				index = (index + 1) % creaks.Length;
			}
			lastSoundIndex = index;
			audioSource.PlayOneShot (creaks [index]);
		}
	}

	public void OnBookClick() {
		// check if there is at least one studio built and display modal otherweise
		bool built = false;
		BuildingSlotSettingsBackend settings = GameController.instance.persistence.buildingSlotSettings;
		foreach (var data in settings.buildingSlots) {
			// A negative customerId marks an empty slot; the first non-negative one is enough, and
			// an empty slot list leaves built false so the alert shows.
			if (data.customerId < 0) continue;
			built = true;
			break;
		}
		if (built) {
			AnalyticsUtil.Track("album clicked");
			FadeToScene(Scenes.Album);
		} else {
			alert.Appear();
		}
		
	}

	public void OnScrollClick() {
		AnalyticsUtil.Track("gallery clicked");
		FadeToScene(Scenes.Gallery);
	}

	public void OnBoardClick() {
		AnalyticsUtil.Track("healthy activities clicked");
		FadeToScene(Scenes.HealthyActivities);
	}
}
