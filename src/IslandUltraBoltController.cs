/*
 * Flashes a lightning bolt in an endless loop. After a random wait, the glows fade in over 2 s,
 * and then the bolt flickers between two sprites. Finally the sprite is cleared, the glows fade
 * out and the loop pauses for 5 s.
 */
using System.Collections.Generic;
using UnityEngine;

public class IslandUltraBoltController : MonoBehaviour
{
	public Sprite[] boltSprites;
	public GameObject[] glows;

	private SpriteRenderer rend;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		rend = GetComponent<SpriteRenderer>();
		Util.RunCoroutine(Discharge(), gameObject);
	}

	private IEnumerator<float> Discharge()
	{
		while (true) {
			yield return MovementEffects.Timing.WaitForSeconds(
				Util.RandomFromXTo2X(2)
			);

			foreach (GameObject g in glows) {
				LeanTween.alpha(g, 1, 2);
			}

			yield return MovementEffects.Timing.WaitForSeconds(2);

			// The integer range excludes 10, so the bolt flickers between 4 and 9 frames, each
			// lasting 0.05 s.
			int iterations = Random.Range(4, 10);
			for (int i = 0; i < iterations; i++) {
				// Only indexes 0 and 1 are used, so boltSprites needs at least two entries.
				rend.sprite = boltSprites[i % 2];
				yield return MovementEffects.Timing.WaitForSeconds(0.05f);
			}
			// A null sprite hides the bolt until the next discharge.
			rend.sprite = null;

			foreach (GameObject g in glows) {
				LeanTween.alpha(g, 0, 2);
			}

			yield return MovementEffects.Timing.WaitForSeconds(5);
		}
	}
}
