/*
 * Animates one character from a fixed set for duration seconds. Its color fades from white to
 * green in the first quarter, then to transparent, and each update may switch it to another random
 * character. Reset clears it, and callers read selectedChar and color.
 */
using UnityEngine;

public class MatrixCharController {
	private static Color endColor = new Color(0.25f, 0.7f, 0.3f);
	private const string charSet = "1234567890+-*/()<>=%";
	public string selectedChar;
	public Color color;

	public float duration = 1; // duration in seconds
	private int ltId;

	public void Reset() {
		selectedChar = string.Empty;
		color = Color.clear;
	}

	public void StartAnimating() {
		SelectChar();
		ltId = LeanTween.value(0, 1, duration)
			.setOnUpdate(UpdateChar).id;
	}

	private void SelectChar() {
		selectedChar = charSet.Substring(Util.RandomInt(charSet.Length), 1);
	}

	private void UpdateChar(float progress) {
		if (progress < 0.25f) {
			color = Color.Lerp(Color.white, endColor, progress * 4);
		} else {
			// The last three quarters map onto 0..1 through (p - 0.25) * 4 / 3; for example, p =
			// 0.625 gives 0.5, halfway to clear.
			color = Color.Lerp(endColor, Color.clear, (progress - 0.25f) * 4 / 3);
		}

		if (Util.RandomBool(200)) {
			SelectChar();
		}
	}

	public void StopAnimating() {
		LeanTween.cancel(ltId);
	}
}
