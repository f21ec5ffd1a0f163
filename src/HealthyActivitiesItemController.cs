/*
 * Fills one list entry for a healthy activity. Setup registers the entry's graphics with a shared
 * colorizer and sets the title and sprite from keys built on the activity's lowercase name. It
 * then shows up to three check marks from the logged user's daily bonus count. The entry's buttons
 * open a report or ask the scene to launch the activity's scene.
 */
using UnityEngine;
using UnityEngine.UI;

public class HealthyActivitiesItemController : MonoBehaviour {

	public Image image;
	public Toggle[] checkMarks;
	public Text title;

	private HealthyActivities activity;
	private ReportMenuController report;

	public void Setup(HealthyActivities activity, ReportMenuController report, BoardColorizer colorizer) {
		this.report = report;
		this.activity = activity;

		// Let the colorizer know it must change our color if triggered later on.
		colorizer.images.Add(image);
		// These casts need at least three toggles whose graphics are Images, and UpdateCheckMarks
		// relies on the same three.
		colorizer.images.Add((Image) checkMarks[0].graphic);
		colorizer.images.Add((Image) checkMarks[1].graphic);
		colorizer.images.Add((Image) checkMarks[2].graphic);
		
		colorizer.subtitles.Add(title);

		// Setup
		title.text = Util.Localize("healthyActivities_" + activity.Name());
		AssetsIndexController assetsIndex = Util.FindAssetsIndex();
		image.sprite = assetsIndex.GetSprite("activities_" + activity.Name());
		UpdateCheckMarks();
	}

	public void UpdateCheckMarks() {
		int userId = GameController.instance.loggedUser;
		// When loggedUser is -1, nothing is read and the marks keep their current state.
		if (userId == -1) { return; }

		DailyBonusSettings settings = GameController.instance.persistence.dailyBonusSettings;
		settings.SetupIfNeeded();
		DailyBonusData bonusData = settings.GetBonusOrCreate(userId, activity.Name(), false);

		// A count of 2 turns on the first two marks, and any count above 3 still shows three.
		checkMarks[0].isOn = bonusData.count > 0;
		checkMarks[1].isOn = bonusData.count > 1;
		checkMarks[2].isOn = bonusData.count > 2;
	}

	public void ShowReport() {
		report.Setup(activity.Name());
		report.Appear();
	}

	public void GoToActivity() {
        HealthyActivitiesSceneController sceneController = Util.FindScene<HealthyActivitiesSceneController>();
        sceneController.GoToActivity(activity.SceneToLaunch());
	}

}
