/*
 * Turns an elapsed charge time into a whole power level and a fractional fill for the bar.
 * SetChargeTime raises onLevelUp whenever the level changes, then resizes the bar and moves the
 * level marker. The bar and backdrop colors come from the sorted hero list, offset by the current
 * hero. Setup must run first to record the bar's full size.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class PoweringUpBarController: MonoBehaviour {
	public Image bar;
	public Image backdrop;
	[Range(0, 1)]
	public float value;

	public event Action onLevelUp;

	RectTransform barT;
	Vector2 initialSize;
	public RectTransform level;
	public Text levelText;
	int prevLevel;

	public int powerLevel;

	public void Setup() {
		barT = bar.GetComponent<RectTransform>();
		initialSize = barT.sizeDelta;
		UpdateBars();
		UpdateLevel();
	}

	public void SetChargeTime(float time) {
		// Time is scaled so that 300 counts as one ideal level; the curve flattens toward 3.5
		// ideal levels (about 30.6), where it stays, so level 1 needs about 17.6 units and later
		// levels take longer.
		float idealLevel = Mathf.Min(time / 300, 3.5f);
		// A downward parabola that peaks at the cap. For example, time 300 gives 1 ideal level and
		// 15 real levels, and time 600 gives 2 and 25.
		float realLevel = -2.5f * idealLevel * idealLevel + 17.5f * idealLevel;
		powerLevel = Mathf.FloorToInt(realLevel);
		// prevLevel starts at 0, so staying at level 0 never raises the event. On a change the
		// fill restarts at 0, and that update's fraction is dropped.
		if (prevLevel != powerLevel) {
			prevLevel = powerLevel;
			if (onLevelUp != null) {
				onLevelUp();
			}
			value = 0;
			UpdateLevel();
		} else {
			value = realLevel - powerLevel;
		}
		UpdateBars();
	}

	void UpdateLevel() {
		levelText.text = powerLevel.ToString();
		// The hero's enum value shifts the start of the color cycle, and the modulo wraps it
		// around the hero list.
		int iLevel = powerLevel + (int)GameController.instance.hero;
		Heroes[] heroes = Util.HeroesSorted();
		bar.color = heroes[iLevel % heroes.Length].PotionColor();
		if (powerLevel > 0) {
			// The backdrop shows the previous level's color, faded to half alpha over one second.
			backdrop.color = heroes[(iLevel - 1) % heroes.Length].PotionColor();
			LeanTween.alpha(backdrop.GetComponent<RectTransform>(), 0.5f, 1);
		} else {
			backdrop.color = Color.clear;
		}
	}

	void UpdateBars() {
		Vector2 size = initialSize;
		size.x *= value;
		barT.sizeDelta = size;
		float initialLevelWidth = initialSize.x - 42;
		// The marker follows the fill end, from x 30 at empty. For example, a bar 242 wide at
		// value 0.5 puts it at 200 × 0.5 + 30 = 130.
		level.anchoredPosition = new Vector2(initialLevelWidth * value + 30, 0);
	}
}
