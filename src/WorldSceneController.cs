/*
 * Controls the world map. It clears the chosen hero, then either plays a one-time camera intro
 * that descends from above past the logo, or removes the logo straight away. It starts the
 * tutorial when needed and sends island buttons to the island-detail scene with that island's hero
 * selected. On visits other than the first, a daily bonus dialog is offered half a second after
 * start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WorldSceneController : SceneController
{
	public LogoController logo;
	public Button optButton;
	public TransactionDialogController transaction;

	void Awake()
	{
		GameController.instance.hero = Heroes.None;
	}

	void Start()
	{
		InitScene();
		if (GameController.instance.playIntro)
		{
			// The flag is cleared so the intro does not replay on a later Start unless something
			// sets it again.
			GameController.instance.playIntro = false;
			Util.RunCoroutine(PlayIntro(), gameObject);
		}
		else
		{
			Object.Destroy(logo.gameObject);
			StartTutorialIfNeeded();
		}

		if (!firstVisit)
		{
			// Invoke looks the method up by name, so renaming GrantDailyBonus must keep this
			// string in step.
			Invoke("GrantDailyBonus", 0.5f);
		}
	}

	IEnumerator<float> PlayIntro()
	{
		optButton.interactable = false;
		tutorial.Reset();
		GameObject cam = Camera.main.gameObject;
		Vector3 camPos = cam.transform.localPosition;
		// The camera starts 22.5 units above its resting spot with x and z kept, and the stored
		// localPosition is the target it eases back to.
		cam.transform.position = new Vector3 (camPos.x, camPos.y + 22.5f, camPos.z);
		logo.Appear();
		yield return MovementEffects.Timing.WaitForSeconds(2);

		// The 3 s pan keeps running while the coroutine waits 2 s, so controls and the tutorial
		// return before the camera settles. The logo is destroyed as the pan ends.
		LeanTween.move(cam, camPos, 3).setEaseInOutCubic();
		yield return MovementEffects.Timing.WaitForSeconds(2);
		optButton.interactable = true;
		StartTutorialIfNeeded();

		yield return MovementEffects.Timing.WaitForSeconds(1.0f);
		Object.Destroy(logo.gameObject);
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		List<TutorialStep> list = new List<TutorialStep>();
		TutorialStep step;
		step = new TutorialStep();
		step.balloonSteps = new BalloonStep[] { BalloonStep.Build("tutorial_world.message1", "world_owl_1"),
		                                        BalloonStep.Build("tutorial_world.message2", "world_owl_2"),
		                                        BalloonStep.Build("tutorial_world.message3", "world_owl_3"),
		                                        BalloonStep.Build("tutorial_world.message4", "world_owl_4"),
		                                        BalloonStep.Build("tutorial_world.message5", "world_owl_5") };
		list.Add(step);
		return list;
	}

	public void GoToIslandBrave()
	{
		GoToDetail(Heroes.Brave);
	}

	public void GoToIslandLilla()
	{
		GoToDetail(Heroes.Lilla);
	}

	public void GoToIslandLunetta()
	{
		GoToDetail(Heroes.Lunetta);
	}

	public void GoToIslandWata()
	{
		GoToDetail(Heroes.Wata);
	}

	public void GoToIslandItzel()
	{
		GoToDetail(Heroes.Itzel);
	}

	public void GoToIslandUltra()
	{
		GoToDetail(Heroes.Ultra);
	}

	private void GoToDetail(Heroes hero)
	{
		GameController.instance.selectedHeroIsland = hero;
		FadeToScene(Scenes.IslandDetail);
	}

	private void GrantDailyBonus()
	{
		DisplayBonus(Bonuses.Daily, "bonus_daily", 10);
	}

	private void DisplayBonus(Bonuses bonus, string message, int stars)
	{
		int loggedUser = GameController.instance.loggedUser;
		// A value of -1 means no user is logged in, so no bonus is shown.
		if (loggedUser == -1) { return; }
		DailyBonusSettings dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
		dailyBonuses.SetupIfNeeded();
		DailyBonusData data = dailyBonuses.GetBonusOrCreate(loggedUser, BonusesMethods.Name(bonus), true);
		// Shown only while the user's daily record still has a count of zero. The localized
		// message is formatted with the username in title case.
		if (data.count == 0)
		{
			transaction.bonus = bonus;
			UserData user = GameController.instance.persistence.userSettings.GetUserOrCreate(loggedUser);
			transaction.message = string.Format(Util.Localize(message), Util.TitleCase(user.username));
			transaction.stars = stars;
			transaction.potions = 0;
			transaction.ShowBonus();
		}
	}
}
