/*
 * Sways the sea sideways and lets it slide off to either side; Slide cancels the sway, and Reset
 * restarts it once the slide ends.
 */
using UnityEngine;

public class IslandSeaMoveController : MonoBehaviour
{
	public float offset;
	public float duration;

	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		Reset();
	}

	private void Reset()
	{
		// The world x is snapped to 0 before each sway, so a slide always ends with a jump back to
		// the centre.
		transform.position = new Vector3(0, transform.position.y, 0);

		LeanTween
			.moveLocalX(gameObject, offset / 2, duration / 2)
			.setEaseOutSine()
			.setOnComplete(LoopMove);
	}

	private void LoopMove()
	{
		// With offset 2 and duration 4, Reset reaches x 1 in 2 s, and then this swings between 1
		// and -2 every 4 s.
		LeanTween
			.moveLocalX(gameObject, -offset, duration)
			.setEaseInOutSine()
			.setLoopPingPong();
	}

	public void SlideLeft()
	{
		Slide(-30);
	}

	public void SlideRight()
	{
		Slide(30);
	}

	private void Slide(float to)
	{
		LeanTween.cancel(gameObject);
		LeanTween
			.moveLocalX(gameObject, to, 1)
			.setEaseInOutQuad()
			.setOnComplete(Reset);
	}
}
