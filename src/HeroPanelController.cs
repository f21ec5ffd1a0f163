/*
 * Shows the logged user's saved stats for one hero. Setup loads each stored record into a stat
 * widget, and IncreaseStat advances one widget and copies its new progress and level back into the
 * record before saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeroPanelController : MonoBehaviour {

	public Heroes hero;

	public HeroStatController[] stats;

	public Animator heroAnim;

	public void Setup() {

		if (heroAnim != null) {
			heroAnim.enabled = true;
		}

		// This array is indexed by stat position, so it needs an entry for every widget; a value
		// is used only when no record exists yet.
		float[] initialStatProgress = HeroesMethods.InitialStatProgress(hero);

		HeroStatSettings settings = GameController.instance.persistence.heroStatSettings;
		int heroKey = (int) hero;
		int userId = GameController.instance.loggedUser;
		string statBaseRes = "stat_" + hero.Name() + ".";

		// Setup
		for (int s = 0; s < stats.Length; s++) {
			HeroStatData statData = settings.GetStatOrCreate(userId, heroKey, s, initialStatProgress[s]);
			HeroStatController stat = stats[s];
			stat.progress = statData.progress;
			stat.level = statData.level;
			// Keys are one-based, so stat 0 reads "stat_<name>.1".
			stat.traitRes = statBaseRes + (s + 1);
			stat.color = HeroesMethods.PotionColor(hero);
			stat.Setup();
		}
	}

	public void IncreaseStat(int index) {
		HeroStatController stat = stats[index];
		stat.Increase();

		HeroStatSettings settings = GameController.instance.persistence.heroStatSettings;
		int heroKey = (int) hero;
		int userId = GameController.instance.loggedUser;
		// The initial value 0 is used only if no record exists yet.
		HeroStatData statData = settings.GetStatOrCreate(userId, heroKey, index, 0);
		statData.progress = stat.progress;
		statData.level = stat.level;
		SettingsMethods.Save(settings);
	}

}
