using UnityEngine.UI;

/// <summary>
/// A mini-game's menu: its title, the top score, and the Play button (wired to the game's Play).
/// </summary>
public class GameMenuController : MenuController {

	public Text title;
	public Text topScore;

	public void SetTitle(string titleRes) {
		title.text = Util.Localize(titleRes);
	}

	public void SetTopScore(int score) {
		topScore.text = Util.Localize("game_topScore") + ": " + Util.Format(score);
	}
}
