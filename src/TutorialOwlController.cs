/*
 * Animates a tutorial owl UI element. Enter tweens the owl up to its starting position and starts
 * a loop of random idle animations; Exit tweens it 250 units down and stops that loop. Talking
 * chains beak tweens until StopTalking clears the flag or the owl is hidden. While hidden is set,
 * Enter and Exit do nothing.
 */
using UnityEngine;
using Prime31;
using System.Collections.Generic;
using MovementEffects;
using System.Collections;

public class TutorialOwlController : MonoBehaviour {

	public RectTransform beak;

	private readonly string[] animations = {
		"Stroll",
		"Stare",
		"Bob",
		"Blink"
	};

	private Animator anim;
	private int lastAnimationIndex = -1;
	private RectTransform owlT;
	private Vector2 owlUp;
	private Vector2 owlDown;
	private Vector3 initialScale;

	public bool hidden;
	private bool talking;

	private void Awake() {

		anim = GetComponent<Animator>();
		owlT = GetComponent<RectTransform>();
		initialScale = owlT.localScale;

		owlUp = owlT.anchoredPosition;
		// The off-screen position is 250 units below the starting anchored position.
		owlDown = owlUp - new Vector2(0.0f, 250.0f);
	}

	public void Enter() {

		if (hidden == true) {
			return;
		}

		anim.SetTrigger("Jump In");
		LeanTween.scale(gameObject, initialScale, 0.75f);
		LeanTween.moveY(owlT, owlUp.y, 0.75f).setEaseOutBack();

		OpenCloseBeak();

		Util.RunCoroutine(Animate(), gameObject);
	}

	public void Exit() {

		if (hidden == true) {
			return;
		}

		anim.SetTrigger("Jump Out");
		LeanTween.scale(gameObject, initialScale * 0.9f, 0.75f);
		LeanTween.moveY(owlT, owlDown.y, 0.75f).setEaseInBack();

		OpenCloseBeak();

		Util.KillCoroutines(gameObject);
	}

	private void OpenCloseBeak() {

		// Moves the beak from -23.6 to -32 and back, twice.
		LeanTween.moveY(beak, -32.0f, 0.5f).setFrom(-23.6f)
			.setEaseInOutSine().setLoopPingPong().setRepeat(2);
	}

	public void Reset() {

		// Puts the owl below at 0.8 scale so Enter grows and raises it.
		owlT.localScale = initialScale * 0.8f;
		owlT.anchoredPosition = owlDown;
		anim.SetTrigger("Reset");
	}

	private IEnumerator<float> Animate() {

		while (true) {

			yield return Timing.WaitForSeconds(Util.RandomFromXTo2X(5.0f));

			int index = Random.Range(0, animations.Length);

			// Avoids repeating the last animation: with last index 3, a draw of 3 becomes 0.
			if (index == lastAnimationIndex) {
				index = (index + 1) % animations.Length;
			}

			lastAnimationIndex = index;
			anim.SetTrigger(animations[index]);
		}
	}

	public void StartTalking() {

		// Keeps a second beak chain from starting.
		if (talking == true) {
			return;
		}

		talking = true;
		Talk();
	}

	private void Talk() {

		if (talking == true && hidden == false) {

			// Random.value is in [0, 1], so newY lies between -35 and -30.
			float newY = Random.value * -5.0f - 30.0f;
			float dur = Util.RandomFromXTo2X(0.15f);

			// Talk runs again after each cycle, so the chain ends at the first check where talking
			// is false or hidden is true.
			LeanTween.moveY(beak, newY, dur).setFrom(-23.6f)
				.setEaseInOutSine().setLoopPingPong().setRepeat(2).setOnComplete(Talk);
		}
	}

	public void StopTalking() {
		talking = false;		
	}
}
