using System;
using UnityEngine;
using UnityEngine.UI;

public class HeroStatController : MonoBehaviour {

	public string traitRes;
	public int level = 0;
	public Color color;
	public float progress;

	public Text trait;
	public Image bar;
	private RectTransform barT;
	private float fullBarWidth;
	private Color initialColor = new Color(0.75f, 0.75f, 0.75f, 1f);
	private bool willLevelUp;
	private int ltId;

	public event Action onLevelUp;

	private void Awake() {
		barT = bar.GetComponent<RectTransform>();
		// Full bar width is the parent width less 20 units.
		fullBarWidth = bar.transform.parent.GetComponent<RectTransform>().sizeDelta.x - 20;
	}

	public void Setup() {
		UpdateTrait();
		UpdateStat(progress);
	}

	public void Increase() {
		// A level-up that the previous tween has not reached yet is shown now, as that tween is
		// cancelled below.
		if (willLevelUp) {
			UpdateStat(1 + progress);
		}

		// Get new value
		float value = progress + 1f / (level + 1);
		// Reaching about 1 levels up; the value goes above 1 so the tween runs across the full
		// bar.
		if (Util.AboutTheSame(value, 1, 0.01f) || value > 1) {
			willLevelUp = true;
			level++;
			// From 0.5 at level 1 this yields level 2 and 1 + 1/3, which is saved as 1/3 after
			// truncation.
			value = 1 + 1f / (level + 1);
		}

		// Cancel previous increase if any
		LeanTween.cancel(ltId);

		// Do increase and remember what Id we used
		ltId = LeanTween.value(progress, value, 3).setEaseInOutSine().setOnUpdate(UpdateStat).id;

		// Update real saved value (already modified)
		progress = Truncate(value);
	}

	private void UpdateTrait() {
		string newTraitText = Util.Localize(traitRes);
		// Level numbers are shown only from 2 upward.
		if (level > 1) {
			newTraitText += " " + Util.Format(level);
		}
		trait.text = newTraitText;
	}

	private void UpdateStat(float value) {
		// Update trait on increase, not on init
		if (willLevelUp && value > 1) {
			if (onLevelUp != null) {
				onLevelUp();
			}
			willLevelUp = false;
			UpdateTrait();
		}

		// Truncate and update bar
		float truncatedValue = Truncate(value);
		barT.sizeDelta = new Vector2(truncatedValue * fullBarWidth, barT.sizeDelta.y);
		// Colour goes from halfway toward the hero colour when empty to the full hero colour when
		// full.
		bar.color = Color.Lerp(initialColor, color, (1 + truncatedValue) / 2);
	}

	private float Truncate(float value) {
		// Values above 1 belong to the next level's bar, so 1.25 is shown as 0.25.
		return value <= 1 ? value : value - 1f;
	}

}
