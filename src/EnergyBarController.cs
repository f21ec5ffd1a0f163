/*
 * Draws a 0 to 1 value as a bar whose width and gradient color follow it. Setup builds the
 * gradient from colors and caches the full size, and it must run before Update. Normally the shown
 * value SmoothDamps toward value; while AnimateBar runs, a tween drives value and the bar follows
 * it exactly until the tween completes.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBarController : MonoBehaviour
{
	public Image bar;
	public Color[] colors;
	Gradient gradient;

	[Range(0, 1)]
	public float value = 1;
	bool damp = true;

	float currentValue;
	int ltId;
	float velocity;

	RectTransform barT;
	Vector2 initialSize;

	public void Setup()
	{
		gradient = new Gradient();
		var colorCount = colors.Length;

		var colorKeys = new GradientColorKey[colorCount];
		for (int i = 0; i < colorCount; i++) 
		{
			colorKeys[i].color = colors[i];
			// Keys are evenly spaced: three colors sit at 0, 0.5 and 1.
			colorKeys[i].time = (float)i / (colorCount - 1);
		} 

		var alphaKeys = new GradientAlphaKey[2];
		alphaKeys[0].alpha = 1;
		alphaKeys[0].time = 0;
		alphaKeys[1].alpha = 1;
		alphaKeys[1].time = 1;

		gradient.SetKeys(colorKeys, alphaKeys);

		barT = bar.GetComponent<RectTransform>();
		initialSize = barT.sizeDelta;

		currentValue = value;
		UpdateBar();
	}

	public void AnimateBar(float targetValue, float duration, bool sine = true)
	{
		damp = false;
		// Cancels any running tween so only one writes value.
		LeanTween.cancel(ltId);
		var lt = LeanTween.value(currentValue, targetValue, duration)
			.setOnUpdate(OnAnimateUpdate)
			.setOnComplete(OnAnimateComplete);
		if (sine)
			lt.setEaseOutSine();

		ltId = lt.id;
	}

	void OnAnimateUpdate(float value)
	{
		this.value = value;
	}

	void OnAnimateComplete()
	{
		damp = true;
		// Resets velocity so damping restarts from rest.
		velocity = 0;
	}

	void Update()
	{
		if (currentValue == value)
			return;
		
		currentValue = damp ? Mathf.SmoothDamp(currentValue, value, ref velocity, .5f) : value;
		UpdateBar();
	}

	void UpdateBar()
	{
		var size = initialSize;
		size.x *= currentValue;
		barT.sizeDelta = size;
		bar.color = gradient.Evaluate(currentValue);
	}
}
