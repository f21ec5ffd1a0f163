/*
 * Animates the title logo built from two letter lists and a set of stars. Start swaps two letter
 * sprites when the language is not Italian. Appear pops the letters in one after another and sends
 * the stars out from the centre. Bulge then runs an endless wave of letter pulses while the stars
 * spin on loops.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class LogoController : MonoBehaviour
{
	public Sprite[] sprites; // used if it's not italian
	public List<GameObject> super;
	public List<GameObject> powers;
	public GameObject[] stars;
	public GameObject bigStar;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		if (LocalizationManager.CurrentLanguageCode != "it") {
			// Requires at least six entries in powers and two in sprites.
			powers[2].GetComponent<SpriteRenderer>().sprite = sprites[0];
			powers[5].GetComponent<SpriteRenderer>().sprite = sprites[1];
		}
	}

	public void Appear()
	{
		List<GameObject> letters = new List<GameObject>(super);
		letters.AddRange(powers);

		// The first letter's scale is read before any scale is zeroed, and every letter then grows
		// to that scale, so all letters are expected to share it.
		Vector3 scale = letters[0].transform.localScale;

		for (int i = 0; i < letters.Count; i++) {
			GameObject go = letters[i];
			go.transform.localScale = Vector3.zero;

			// Letters start 0.1 s apart after a 0.5 s wait, so the sixth letter (i = 5) starts at
			// 1.0 s.
			float delay = 0.5f + (i * 0.1f);
			LeanTween
				.scale(go, scale, 0.5f)
				.setEaseOutBack()
				.setDelay(delay);

			LeanTween
				.moveLocal(go, go.transform.localPosition, 0.5f)
				.setFrom(Vector3.zero)
				.setEaseOutBack()
				.setDelay(delay);
		}

		float degree = bigStar.transform.localEulerAngles.z;
		LeanTween
			.rotateAround(bigStar, Vector3.forward, degree, 3f)
			.setFrom(-degree)
			.setEaseOutSine();

		foreach (GameObject o in stars) {
			Vector3 position = o.transform.localPosition;
			// Each star is moved to the centre and then tweened back to its stored position, so it
			// appears to fly outward.
			o.transform.localPosition = Vector3.zero;

			LeanTween
				.moveLocal(o, position, 1)
				.setEaseOutSine()
				.setDelay(1.5f);

			LeanTween
				.rotateAround(o, Vector3.forward, 360, 2)
				.setDelay(1.5f)
				.setEaseOutSine();
		}
	}

	public void Bulge()
	{
		List<GameObject> letters = new List<GameObject>(super);
		List<GameObject> rev = new List<GameObject>(powers);
		// The powers letters are reversed after the super ones, so the wave runs back along the
		// second word.
		rev.Reverse();
		letters.AddRange(rev);

		Util.RunCoroutine(BulgeLetter(letters, 0), gameObject);

		LeanTween
			.rotateAround(bigStar, Vector3.forward, -360, 36f)
			.setLoopClamp();

		foreach (GameObject o in stars) {
			LeanTween
				.rotateAround(o, Vector3.forward, 360, 3)
				.setLoopClamp();
		}
	}

	private System.Collections.Generic.IEnumerator<float> BulgeLetter(
		List<GameObject> letters,
		int index
	)
	{
		GameObject letter = letters[index];

		Vector3 scale = letter.transform.localScale;
		LeanTween
			.scale(letter, scale * 1.15f, 0.3f)
			.setEaseInOutSine()
			.setLoopPingPong()
			.setRepeat(2);

		yield return MovementEffects.Timing.WaitForSeconds(0.1f);

		// The modulo wraps back to the first letter, so the chain never ends; with 10 letters,
		// each letter is reached every 1 s.
		int nextIndex = (index + 1) % letters.Count;
		Util.RunCoroutine(BulgeLetter(letters, nextIndex), gameObject);
	}
}
