using UnityEngine;

public class IslandWavesFadeController : MonoBehaviour
{
	public float duration = 4f;
	public bool fadeIn = true;

	private const float alphaMin = 0f;
	private const float alphaMax = 1f;

	private float to;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		float old = GetComponent<SpriteRenderer>().color.a;
		old = Mathf.Clamp(old, alphaMin, alphaMax); // just in case
		if (old == alphaMax) {
			// fully visible, alpha decreases from 1 to 0
			to = alphaMin;
			LoopFade();
		} else if (old == alphaMin) {
			// totally invisible, alpha increases from 0 to 1
			to = alphaMax;
			LoopFade();
		} else {
			// in the middle, stat fading to complete the duration
			float from = fadeIn ? alphaMax : alphaMin;
			// Only the share of the fade still left is played. For example, with old=0.25 and
			// fadeIn true, it takes 4 × 0.75 = 3 seconds to reach 1.
			float newDuration = duration * (fadeIn ? 1 - old : old);
			LeanTween
				.alpha(gameObject, from, newDuration)
				.setOnComplete(LoopFade);

			// After the partial fade the loop runs back toward the opposite end.
			to = fadeIn ? alphaMin : alphaMax;
		}
	}

	private void LoopFade()
	{
		LeanTween
			.alpha(gameObject, to, duration)
			.setLoopPingPong();
	}
}
