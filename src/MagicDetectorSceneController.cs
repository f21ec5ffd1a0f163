/*
 * Runs the AR magic detector scene: on start it adds three language-specific totem clips and every
 * clip under the speech folder to the assets index. Tracking callbacks set the poster or sticker
 * flags and then call UpdateTracking, which wakes or sleeps the hidden model on tracking edges,
 * hides the AR hint and compass while a target is tracked or the detector is hot, and drives the
 * dial.
 */
using System.Collections.Generic;
using UnityEngine;

public class MagicDetectorSceneController : SceneController {
	public GameObject arTarget;
	public DetectorStatus detectorStatus = DetectorStatus.Cold;
	public bool posterTracked = false;
	public bool stickerTracked = false;

	private bool trackingImageTarget;

	public HiddenModelController hiddenModel;

	public DetectorDialController dial;
	public MagicCompassController compass;

	private void Start() {
		InitScene();
		prevScene = Util.PrevStudioScene();
		StartTutorialIfNeeded();
		LoadSoundsIntoAssetsIndex();
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();
		var stepSeek = new TutorialStep();
		stepSeek.balloonSteps = new [] {
			BalloonStep.Build("tutorial_magicDetector.message1", "magicDetector_owl_1"),
			BalloonStep.Build("tutorial_magicDetector.message2", "magicDetector_owl_2")
		};
		steps.Add(stepSeek);
		return steps;
	}

	private void LoadSoundsIntoAssetsIndex() {
		string path = Util.LanguageDir() + "totem_docpotion_";
		AssetsIndexController assetsIndex = Util.FindAssetsIndex();
		// Loads clips ending in 1, 2 and 3 after the language-specific prefix.
		for (int i = 1; i <= 3; i++) {
			assetsIndex.AddSound(Resources.Load<AudioClip>(path + i));
		}
		Object[] clips = Resources.LoadAll("speech/" + Util.LanguageDir());
		foreach (AudioClip clip in clips) {
			assetsIndex.AddSound(clip);
		}
	}

	public void UpdateTracking() {
		bool wasTracking = trackingImageTarget;
		trackingImageTarget = posterTracked || stickerTracked;

		// Only changes in tracking state touch the hidden model, so repeated calls with the same
		// flags do nothing to it.
		if (trackingImageTarget && !wasTracking) {
			// start quiz
			hiddenModel.Sleep(true);
		} else if (!trackingImageTarget && wasTracking) {
			// stop quiz
			hiddenModel.Sleep(false);
		}

		// The hint, tutorial and compass matter only while searching: nothing tracked and the
		// detector not hot.
		bool show = !posterTracked && !stickerTracked && detectorStatus != DetectorStatus.Hot;

		if (!show) {	
			StopTutorial();
		}

		arTarget.SetActive(show);

		// While a target is tracked the dial shows Answer regardless of the detector's heat.
		dial.targetStatus = trackingImageTarget ? DetectorStatus.Answer : detectorStatus;

		compass.target = hiddenModel.modelContainer.transform.position;
		compass.SetVisible(show);
	}
}
