/*
 * Runs a scene with three vertical sections, chosen by tweening the camera's local y: user profile
 * above (18), activities in the middle (0) and hero below (-18). Start lists brushing teeth plus
 * any activity whose IdsToEnable matches a building slot's customer, then starts the tutorial and
 * goes to the landing section when the tutorial ends, or at once when this is not the first visit.
 * The user section validates a name and birth date and then creates, edits or switches profiles in
 * persistence.userSettings. The hero section spawns the hero prefab once and sells stat increases
 * for one potion through the transaction dialog. Each section disables every button and then
 * re-enables its own.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;

public class HealthyActivitiesSceneController : SceneController {

	public Transform heroSpot;
	public TransactionDialogController transaction;
	public Button confirmButton, cancelButton;
	public Button upButton, downButton, addButton, switchButton;
	public InputField userName, birthDay, birthMonth, birthYear;
	public PlusOneController levelUp;
	public AlertDialogController alert;
	public ReportMenuController report;
	public Transform activityList;
	public GameObject activityPrefab;
	public HeroStatController[] stats;
	public Transform buttonsSpotlight;

	WalletController wallet;
	/// <summary>
	/// heroCreated makes the hero prefab spawn only once. heroSetup is cleared whenever the user
	/// changes, so the panel is set up again on the next hero visit.
	/// </summary>
	bool heroCreated, heroSetup;
	Camera cam;
	/// <summary>
	/// -1 means no stat increase is pending. AttemptToIncreaseStat sets it and ApplyStatIncrement
	/// consumes it.
	/// </summary>
	int statToIncrease;
	/// <summary>
	/// True when the form creates a new user, false when it edits the logged-in one.
	/// </summary>
	bool createMode;

	void Awake() {
		cam = Camera.main;
		wallet = Util.FindWallet();
	}

	void Start() {
		var activities = new List<HealthyActivities>();
		
		// Brushing teeth is always listed; the other activities depend on ActivityEnabled.
		activities.Add(HealthyActivities.BrushingTeeth);
		var activator = HealthyActivities.Activator;
		if (ActivityEnabled(activator)) {
			activities.Add(activator);
		}
		var hands = HealthyActivities.WashingHands;
		if (ActivityEnabled(hands)) {
			activities.Add(hands);
		}

		var board = GetComponent<BoardColorizer>();
		foreach (var activity in activities) {
			var item = Instantiate(activityPrefab);
			item.GetComponent<HealthyActivitiesItemController>()
				.Setup(activity, report, board);
			item.transform.SetParent(activityList, false);
		}

		InitScene();
		StartTutorialIfNeeded();
		// On a first visit the landing section waits for the tutorial to end; otherwise it is
		// shown immediately below.
		tutorial.onTutorialEnd += GoToLanding;
		levelUp.Setup();
		if (!firstVisit) {
			GoToLanding();
		}
		board.Colorize();
	}

	bool ActivityEnabled(HealthyActivities activity) {
		var ids = activity.IdsToEnable();
		// A null id list means the activity has no requirement. Otherwise it is enabled when any
		// building slot's customerId matches any listed id.
		if (ids == null) return true;

		var buildings = GameController.instance.persistence.buildingSlotSettings;
		foreach (var building in buildings.buildingSlots) {
			foreach (var id in ids) {
				if (building.customerId == id) {
					return true;
				}
			}
		}
		return false;
	}

	void GoToLanding() {
		var loggedUser = GameController.instance.loggedUser;
		// With no logged-in user, the user section opens in create mode.
		if (loggedUser == -1) {
			GoToUserSection();
			return;
		}
		if (GameController.instance.healthyActivitiesGoToHero) {
			// A one-shot request: the flag is reset here so that later visits land normally.
			GameController.instance.healthyActivitiesGoToHero = false;
			GoToHeroSection();
			return;
		}
		GoToActivitiesSection();
	}

	void GoToUserSection() {
		if (GameController.instance.loggedUser >= 0) {
			ViewMode();
		} else {
			CreateOrEditMode(create:true);
		}
		// 90*0.2 moves the camera up 18 units to the user section.
		LeanTween.moveLocalY(cam.gameObject, 90 * 0.2f, 1f).setEaseOutSine();
	}

	public void CreateOrEditMode(bool create) {
		createMode = create;
		if (createMode) {
			// The fields are emptied only for a new user; edit mode keeps the values shown.
			userName.text = birthYear.text = birthMonth.text = birthDay.text = string.Empty;
		}
		EditModeButtons();
	}

	public void EditModeButtons() {
		DisableAllButtons();
		confirmButton.interactable = true;
		// Cancel is allowed only when a logged-in user exists to fall back to.
		cancelButton.interactable = GameController.instance.loggedUser >= 0;
	}

	public void ViewMode() {
		createMode = false;
		var settings = GameController.instance.persistence.userSettings;
		var user = settings.users[settings.loggedUser];

		userName.text = user.username;
		var date = Util.TimestampToDate(user.birthdate);
		birthDay.text = date.Day.ToString();
		birthMonth.text = date.Month.ToString();
		birthYear.text = date.Year.ToString();

		DisableAllButtons();
		// Switching users is offered only when there is more than one user.
		switchButton.interactable = settings.users.Count > 1;
		downButton.interactable = true;
		addButton.interactable = true;
	}

	void OnEnable() {
		foreach (var stat in stats) {
			// Handlers are added here and removed in OnDisable, so enable cycles do not stack
			// them.
			stat.onLevelUp += OnLevelUp;
		}		
	}

	void OnDisable() {
		foreach (var stat in stats) {
			stat.onLevelUp -= OnLevelUp;
		}
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();
		
		var step = new TutorialStep();
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_healthyActivities.message1", "healthyAct_owl_1") };
		step.action = GoToActivitiesSection;
		steps.Add(step);

		step = new TutorialStep();
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_healthyActivities.message2", "healthyAct_owl_2") };
		var item = activityList.GetComponentInChildren<HealthyActivitiesItemController>();
		// The spotlight targets the second check mark of the first activity item.
		step.spotlightTarget = item.checkMarks[1].transform.position;
		step.spotlightRadius = 150;
		steps.Add(step);

		step = new TutorialStep();
		step.action = GoToHeroSection;
		step.spotlightTarget = buttonsSpotlight.position;
		step.spotlightSize = new Vector2(100, 300);
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_healthyActivities.message3", "healthyAct_owl_3") };
		steps.Add(step);

		step = new TutorialStep();
		step.action = GoToUserSection;
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_healthyActivities.message4", "healthyAct_owl_4") };
		steps.Add(step);

		return steps;
	}

	void GoToHeroSection() {
		var heroPanel = GetComponent<HeroPanelController>();

		if (!heroCreated) {
			heroCreated = true;

			var hero = GameController.instance.hero;
			// The prefab is looked up as "hero " followed by the hero's name.
			var prefab = Util.FindAssetsIndex().GetPrefab("hero " + hero.Name());
			Instantiate<GameObject>(prefab, heroSpot);

			heroPanel.hero = hero;
		}

		if (!heroSetup) {
			heroSetup = true;
			heroPanel.Setup();
		}

		wallet.Appear(false);
		// Moves the camera 18 units down to the hero section.
		LeanTween.moveLocalY(cam.gameObject, -0.2f * 90, 1f).setEaseOutSine();
		DisableAllButtons();
		upButton.interactable = true;

		MoveUpButton(false);
	}

	void GoToActivitiesSection() {
		wallet.Disappear();
		LeanTween.moveLocalY(cam.gameObject, 0, 1f).setEaseOutSine();
		DisableAllButtons();
		upButton.interactable = true;
		downButton.interactable = true;

		MoveUpButton(true);
	}

	void MoveUpButton(bool up) {
		// The up button sits at y 140 in the activities section and at 50 in the hero section.
		float y = up ? 140 : 50;
		LeanTween.moveY(upButton.GetComponent<RectTransform>(), y, 0.5f).setEaseInOutSine();
	}

	public void CreateOrEditUser() {
		var user = ValidateInput();
		// Invalid input shows an alert that cannot be confirmed, and nothing is saved.
		if (user == null) {
			alert.messageRes = "user_invalidData";
			alert.confirmable = false;
			alert.Setup();
			alert.Appear();
			return;
		}

		var settings = GameController.instance.persistence.userSettings;
		var existing = settings.FindExisting(user);

		// A match makes the existing user active rather than creating a duplicate; -1 is no match.
		if (existing >= 0) {
			SelectUser(existing);
			return;
		}

		// Create mode takes a fresh id; edit mode overwrites the logged-in user.
		var id = createMode ? settings.NextAvailableId() : settings.loggedUser;
		var data = settings.GetUserOrCreate(id);
		data.Copy(user);
		settings.loggedUser = id;
		SettingsMethods.Save(settings);
		UpdateCheckMarks();
		heroSetup = false;

		GoToActivitiesSection();
		if (createMode) {
			// Only a newly created user gets the 100-star welcome bonus.
			WelcomeBonus(data);
		}
	}

	public void SwitchUsers() {
		var settings = GameController.instance.persistence.userSettings;
		var loggedId = settings.loggedUser;
		for (int i = 0; i < settings.users.Count; i++) {
			var user = settings.users[i];
			if (user.id == loggedId) {
				// Selects the list position after the logged-in user, wrapping around. With 3
				// users and a match at position 2, it selects 0.
				SelectUser((i + 1) % settings.users.Count);
			}
		}
	}

	void SelectUser(int id) {
		var settings = GameController.instance.persistence.userSettings;
		settings.loggedUser = id;
		SettingsMethods.Save(settings);
		UpdateCheckMarks();
		heroSetup = false;
		ViewMode();
	}

	void UpdateCheckMarks() {
		var items = activityList.GetComponentsInChildren<HealthyActivitiesItemController>();
		foreach (var item in items) {
			item.UpdateCheckMarks();
		}
	}

	void WelcomeBonus(UserData user) {
		transaction.bonus = Bonuses.Welcome;
		transaction.message = string.Format(
			Util.Localize("bonus_welcome"), 
			Util.TitleCase(user.username));
		transaction.stars = 100;
		transaction.potions = 0;
		transaction.ShowBonus();
		// Clears any pending stat increase now that the dialog carries the bonus instead.
		statToIncrease = -1;
	}

	public void AttemptToIncreaseStat(int statId) {
		string heroName = GameController.instance.hero.Name();
		// statId 0 gives the key stat_<hero name>.1.
		string statKey = "stat_" + heroName + "." + (statId + 1);
		transaction.message = string.Format(
			Util.Localize("transaction_increaseStat"),
			Util.Localize(statKey));
		transaction.messageCantAffordRes = "transaction_notEnough_potions";
		transaction.stars = 0;
		transaction.potions = 1;
		transaction.ShowPayment();

		statToIncrease = statId;
	}

	public void ApplyStatIncrement() {
		if (statToIncrease >= 0) {
			// The pending id is reset after use, so an increase is applied once.
			GetComponent<HeroPanelController>().IncreaseStat(statToIncrease);
			statToIncrease = -1;
		}
	}

	public UserData ValidateInput() {
		string input_userName = userName.text.Trim();
		// A name that is empty after trimming is rejected.
		if (Util.EmptyString(input_userName)) return null;

		int day;
		if (!int.TryParse(birthDay.text, out day)) return null;

		int month;
		if (!int.TryParse(birthMonth.text, out month)) return null;

		int year;
		if (!int.TryParse(birthYear.text, out year)) return null;
		// Years 0..1899 are taken as an offset from 2000. Entering 15 gives 2015, while 1850 gives
		// 3850, which the future check then rejects.
		if (year >= 0 && year < 1900) {
			year += 2000;
		}

		DateTime date;
		try {
			date = new DateTime(year, month, day);			
		} catch (Exception) {
			// The DateTime constructor throws on impossible dates such as month 13 or 31 February,
			// and those are rejected.
			return null;
		}
		long timestamp = Util.DateToTimestamp(date);
		// Birth dates in the future are rejected.
		if (timestamp > Util.Now()) return null;

		// The id is -1 here because the caller assigns the real one. The name is stored lowercase
		// and title-cased only when shown in the welcome message.
		return new UserData(-1) { 
			username = input_userName.ToLowerInvariant(), 
			birthdate = timestamp 
		};
	}

	public void Navigate(bool up) {
		// Any running camera tween is cancelled so that the new move does not compete with it.
		LeanTween.cancel(cam.gameObject);

		// Near 0 means the activities section: up opens the user section and down opens the hero
		// section. From any other section, either button returns to the activities.
		var aboutZero = Util.AboutTheSame(0, cam.transform.position.y, 5);

		if (aboutZero) {
			if (up) GoToUserSection();
			else GoToHeroSection();
		} else {
			GoToActivitiesSection();
		}
	}

	public void GoToActivity(Scenes activity) {
		AnalyticsUtil.Track(
			"healty activity clicked", 
			new Dictionary<string, object> { 
				{ "param", activity.Name() } 
			}
		);
		FadeToScene(activity);
	}

	public void OnLevelUp() {
		// Plays the particles under the hero, shows the level-up mark and offers a 50-star bonus.
		heroSpot.GetComponentInChildren<ParticleSystem>().Play();
		levelUp.AppearAndFade(true, false);
		transaction.bonus = Bonuses.LevelUp;
		string heroName = "hero_" + GameController.instance.hero.Name();
		transaction.message = string.Format(
			Util.Localize("bonus_levelUp"), 
			Util.Localize(heroName));
		transaction.stars = 50;
		transaction.potions = 0;
		transaction.ShowBonus();
	}

	/// <summary>
	/// Each section calls this first and then enables only its own buttons.
	/// </summary>
	void DisableAllButtons() {
		confirmButton.interactable = switchButton.interactable = 
		addButton.interactable = downButton.interactable = 
		upButton.interactable = cancelButton.interactable = false;
	}
}
