/*
 * A floating hit label. SetWorldPosition places it on screen over a world point, Setup records
 * that spot and hides the text, and AppearAndFade fills in the text and outline color, then floats
 * and fades it. Setup must run before AppearAndFade, since that is where the Text component is
 * fetched.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlusOneController: MonoBehaviour {
	public string goodHitText;
	public string badHitText = "game_ouch";
	public int goodHitPoints = 1;
	public int badHitPoints = 0;

	Text text;
	RectTransform rectT;
	Vector2 initialPosition;
	Color goodHitColor = new Color(0, 0.5f, 0);
	Color badHitColor = Color.red;

	/// <summary>
	/// Converts the world point to screen pixels and sets the RectTransform there.
	/// </summary>
	public void SetWorldPosition(Vector3 pos) {
		rectT = GetComponent<RectTransform>();
		rectT.position = Camera.main.WorldToScreenPoint(pos);
	}

	public void Setup() {
		// Works whether or not SetWorldPosition ran first.
		if (rectT == null) {
			rectT = GetComponent<RectTransform>();
		}
		initialPosition = rectT.localPosition;
		text = GetComponent<Text>();
		text.color = Color.clear;
	}

	public void AppearAndFade(bool goodHit, bool destroyOnComplete = false) {
		text.text = Text(goodHit);
		text.GetComponent<Outline>().effectColor = goodHit ? goodHitColor : badHitColor;
		rectT.localPosition = initialPosition;
		// The label rises 100 units in one second while its alpha fades over two. It can be
		// destroyed when the fade ends.
		LeanTween.moveY(rectT, initialPosition.y + 100, 1).setEaseOutSine();
		text.color = Color.white;
		LeanTween.alphaText(rectT, 0, 2).setEaseOutSine().setDestroyOnComplete(destroyOnComplete);
	}

	/// <summary>
	/// A points value of 0 shows the localized word instead of a number. Good hits get a leading
	/// plus; bad-hit points are formatted as they are.
	/// </summary>
	string Text(bool goodHit) {
		if (goodHit) {
			if (goodHitPoints == 0) {
				return Util.Localize(goodHitText);
			} else {
				return "+" + Util.Format(goodHitPoints);
			}
		} else {
			if (badHitPoints == 0) {
				return Util.Localize(badHitText);
			} else {
				return Util.Format(badHitPoints);
			}
		}
	}
}
