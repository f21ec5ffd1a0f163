/*
 * Runs a countdown split into 60-second rounds, where each round is one full turn of the hand and
 * fill. Setup must come before StartTimer, because it sets duration and the round count. Each
 * round is a LeanTween.value from the fraction already elapsed to the fraction the round holds.
 * UpdateRound maps that value onto the hand and fill, and EndRound chains the next round or fires
 * onComplete and starts the jump.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MagicStopwatchController : MonoBehaviour
{
	public event Action onNewRound;
	public event Action onComplete;

	public Transform hand;
	public Image quadrant;
	public Image fill;
	public Text remainingTime;

	private float duration;
	private float currentTime;
	private Color fillColor;
	private int currentRound;
	private int rounds;
	private int ltId;

	// ---------------------------------------------------------------------------------------------

	public void Setup(float duration, Color fillColor)
	{
		this.duration = duration;
		this.fillColor = fillColor;

		// A 150 s duration gives ceil(2.5) = 3 rounds.
		rounds = Mathf.CeilToInt(duration / 60);
		UpdateRemainingRounds();
	}

	public void StartTimer(float startTime = 0)
	{
		currentTime = startTime;
		if (currentTime > duration) {
			currentTime = duration;
		}

		// Starting at 90 s gives round 1, so the counter shows 3 - 1 = 2.
		currentRound = Mathf.FloorToInt(currentTime / 60);

		StartRound();

		Pulse();
	}

	private void UpdateRemainingRounds()
	{
		remainingTime.text = (rounds - currentRound).ToString();
	}

	private void StartRound()
	{
		if (onNewRound != null) {
			onNewRound();
		}

		UpdateRemainingRounds();

		// The quadrant shows this round's colour, and the fill shows the next one, so each pass of
		// the fill previews the colour the quadrant takes next.
		quadrant.color = Color.Lerp(Color.white, fillColor, (float)currentRound / rounds);
		fill.color = Color.Lerp(Color.white, fillColor, (float)(currentRound + 1) / rounds);
		fill.fillAmount = 0;

		// For 150 s started at 90 s, from is 0.5 and to is 1, so the tween lasts (1 - 0.5) * 60 =
		// 30 real seconds; round 2 then runs from 0 to 0.5, another 30 s.
		float from = (currentTime / 60) % 1;
		float to = Mathf.Clamp01((duration - currentRound * 60) / 60);
		ltId = LeanTween
			.value(from, to, (to - from) * 60)
			.setOnUpdate(UpdateRound)
			.setOnComplete(EndRound).id;
	}

	private void UpdateRound(float progress)
	{
		currentTime = (currentRound + progress) * 60;

		// Stops the value tween once the hand object is gone, since the tween isn't bound to this
		// GameObject.
		if (hand == null) {
			LeanTween.cancel(ltId);
			return;
		}

		// A negative angle turns the hand clockwise, so a progress of 0.25 gives -90 degrees.
		hand.transform.localEulerAngles = new Vector3(0, 0, progress * -360);
		fill.fillAmount = progress;
	}

	private void EndRound()
	{
		// The last round completes; currentRound is then set to rounds, so the count shows 0.
		if (currentRound + 1 < rounds) {
			currentRound++;
			StartRound();
		} else {
			currentRound = rounds;
			UpdateRemainingRounds();
			if (onComplete != null) {
				onComplete();
			}
			Jump();
		}
	}

	public void Appear(float delay = 0)
	{
		transform.localScale = Vector2.zero;
		LeanTween
			.scale(gameObject, Vector3.one, 1)
			.setDelay(delay)
			.setEaseOutBack();

		LeanTween
			.rotateAround(gameObject, Vector3.forward, 10, 1f)
			.setDelay(3f)
			.setEaseInElastic()
			.setLoopPingPong();
	}

	private void Pulse()
	{
		// Cancels every tween on this object, including the wobble from Appear, and resets the
		// rotation before pulsing starts.
		LeanTween.cancel(gameObject);

		transform.localEulerAngles = Vector3.zero;

		LeanTween
			.scale(gameObject, Vector3.one * 1.1f, 1)
			.setEaseInOutSine()
			.setLoopPingPong()
			.setRepeat(Mathf.FloorToInt(duration));
	}

	private void Jump()
	{
		transform.localScale = Vector3.one;

		LeanTween
			.moveY(gameObject.GetComponent<RectTransform>(), 130, 0.5f)
			.setEaseOutSine()
			.setLoopPingPong();

		LeanTween
			.rotateAround(gameObject, Vector3.forward, 10, 0.5f)
			.setEaseInElastic()
			.setLoopPingPong();
	}
}
