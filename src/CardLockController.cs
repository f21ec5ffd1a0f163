using UnityEngine;

/// <summary>
/// The padlock over a locked card seen in AR: it pops up, shakes open and shrinks away in the
/// seconds before the card unlocks.
/// </summary>
public class CardLockController : MonoBehaviour {
	public float growTime = 0.5f;
	public float openDelay = 1f;
	public float shrinkDelay = 2.2f;

	private Vector3 initialScale;
	private bool setup;

	public void Appear() {
		// The scale the target gave the padlock, taken before the first grow
		if (!setup) {
			setup = true;
			initialScale = transform.localScale;
		}
		LeanTween.cancel(gameObject);
		gameObject.SetActive(true);

		transform.localScale = Vector3.zero;
		LeanTween.scale(gameObject, initialScale, growTime).setEaseOutBack();
		LeanTween.rotateAroundLocal(gameObject, Vector3.forward, 20, 0.6f).setEaseShake().setDelay(openDelay);
		LeanTween.scale(gameObject, Vector3.zero, 0.5f).setEaseInBack().setDelay(shrinkDelay)
			.setOnComplete(Disappear);
	}

	public void Disappear() {
		LeanTween.cancel(gameObject);
		gameObject.SetActive(false);
	}
}
