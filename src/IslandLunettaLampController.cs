/*
 * Makes a lamp sprite pulse its alpha endlessly, with each Glow call scheduling the next one
 * through setOnComplete.
 */
using UnityEngine;

public class IslandLunettaLampController : MonoBehaviour
{
	private float idleAlpha;
	private float targetAlpha;
	private bool forward;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);

		Glow();
	}

	public void Glow()
	{
		forward = !forward;
		if (forward) {
			targetAlpha = Random.Range(0.2f, 0.8f);
		}

		// The duration is targetAlpha * 4, so a target of 0.5 takes 2 s up and 2 s back down,
		// since targetAlpha only changes on upward steps.
		LeanTween
			.alpha(gameObject, forward ? targetAlpha : idleAlpha, targetAlpha * 4)
			.setDelay(1.5f)
			.setEaseInOutSine()
			.setOnComplete(Glow);
	}
}
