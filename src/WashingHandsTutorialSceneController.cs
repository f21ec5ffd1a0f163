/*
 * Plays a timed hand-washing session over the webcam view. The time bar, tinted with the hero's
 * colours, fills and drains in a fixed sequence of rounds while a washing track replaces the
 * current music. When the sequence ends, the previous music fades back in. The logged user's
 * washing-hands daily record is then updated and saved, and a transaction dialog shows either the
 * reward or an overdone message.
 */
using UnityEngine;
using System.Collections.Generic;

public class WashingHandsTutorialSceneController : SceneController
{
	public EnergyBarController timeBar;
	public TransactionDialogController transaction;

	private DailyBonusData activityData;
	/// <summary>
	/// Session counts: reaching the first sets the report to Complete, and the third sets it to
	/// Final and pays the goal reward.
	/// </summary>
	private const int subGoal = 1;
	private const int goal = 3;

	public AudioClip washingBgm;
	private AudioClip prevBgm;

	void Start()
	{
		InitScene();
		GetComponent<ActivatorWebCamTexture>().Setup(true);

		Heroes hero = GameController.instance.hero;
		timeBar.colors[0] = HeroesMethods.AccentColor(hero);
		timeBar.colors[1] = HeroesMethods.PotionColor(hero);
		timeBar.Setup();
		Util.RunCoroutine(AnimateTimeBar(), gameObject);

		activityData = GetActivityData();

		// Stored so that both the end of the session and GoBack can restore the track that was
		// playing.
		prevBgm = GameController.instance.bgmSource.clip;
		GameController.instance.FadeBgmTo(washingBgm, 2.0f);
	}

	protected override List<TutorialStep> BuildTutorialSteps()
	{
		return null; // no tutorial
	}

	IEnumerator<float> AnimateTimeBar()
	{
		// After a six-second lead-in, the bar runs nine fills of 5.5, 3, 3, 4, 4, 3, 3, 3 and 3
		// seconds. Each fill is followed by a one-second drain inside a two-second pause, giving
		// 55.5 seconds in total.
		yield return MovementEffects.Timing.WaitForSeconds(6);
		float duration = 5.5f;
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		duration = 3;
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		duration = 4;
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		duration = 3;
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		duration = 3;
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);
		timeBar.AnimateBar(1, duration, false);
		yield return MovementEffects.Timing.WaitForSeconds(duration);
		timeBar.AnimateBar(0, 1);
		yield return MovementEffects.Timing.WaitForSeconds(2);

		GameController.instance.FadeBgmTo(prevBgm, 2.0f);
		GrantBonus(true);
	}

	private DailyBonusData GetActivityData()
	{
		int loggedUser = GameController.instance.loggedUser;
		DailyBonusSettings dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
		return dailyBonuses.GetBonusOrCreate(loggedUser, HealthyActivitiesMethods.Name(HealthyActivities.WashingHands), true);
	}

	private void GrantBonus(bool checkOverdoing)
	{
		// The session is overdone when ten are already recorded, or when at least one exists and
		// the last ended under 30 minutes (1,800,000 ms) ago. For example, finishing 20 minutes
		// after the previous session earns nothing.
		bool activityDone = activityData.count >= 10;
		long lastUpdateTimestampEnd = activityData.timestampEnd;
		bool activityNotAvailable = activityData.count > 0 && Util.Now() - lastUpdateTimestampEnd < 30 * 60 * 1000;

		// Passing false skips both checks and always counts the session; the only call here passes
		// true.
		if (checkOverdoing && (activityDone || activityNotAvailable))
		{
			transaction.messageRes = "transaction_washingHands.overdone";
		}
		else
		{
			activityData.count++;
			activityData.UpdateTimestampEnd();
			// A count of 1 or 2 reports Complete, and 3 or more reports Final.
			if (activityData.count >= goal) { activityData.report = (int)ReportChild.Final; }
			else if (activityData.count >= subGoal) { activityData.report = (int)ReportChild.Complete; }
			SaveActivityData();

			// The goal reward (1 potion, 25 stars and the return-to-hero flag) is paid only on
			// exactly the third session. Later sessions get the 10-star done message.
			if (activityData.count == goal)
			{
				transaction.messageRes = "transaction_washingHands.goal";
				transaction.potions = 1;
				transaction.stars = 25;
				GameController.instance.healthyActivitiesGoToHero = true;
			}
			else
			{
				transaction.messageRes = "transaction_washingHands.done";
				transaction.stars = 10;
			}
		}
		transaction.ShowBonus();
	}

	private void SaveActivityData()
	{
		DailyBonusSettings dailyBonuses = GameController.instance.persistence.dailyBonusSettings;
		SettingsMethods.Save(dailyBonuses);
	}

	public void ActivityComplete()
	{
		FadeToScene(Scenes.PercheSi);
	}

	public override void GoBack()
	{
		// prevBgm stays null until Start has run. When set, it fades back faster than the 2 s used
		// at session end.
		if (prevBgm != null)
		{
			GameController.instance.FadeBgmTo(prevBgm, 1.0f);
		}
		base.GoBack();
	}
}
