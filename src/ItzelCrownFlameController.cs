/*
 * Animates crown flames by stepping every renderer to the next sprite each 0.15 seconds, forever.
 * Each flame starts at a random frame, so the flames flicker out of step.
 */
using System.Collections.Generic;
using UnityEngine;
using MovementEffects;

public class ItzelCrownFlameController : MonoBehaviour 
{
	public SpriteRenderer[] flames;
	public Sprite[] flameSprites;
	int[] indices;

	void Start() 
	{
		indices = new int[flames.Length];
		for (int i = 0; i < indices.Length; i++)
			indices[i] = Random.Range(0, flameSprites.Length);
		Util.RunCoroutine(CycleFlames(), gameObject);
	}

	IEnumerator<float> CycleFlames()
	{
		while (true)
		{
			for (int i = 0; i < flames.Length; i++)
			{
				flames[i].sprite = flameSprites[indices[i]];
				indices[i] = (indices[i] + 1) % flameSprites.Length;
			}
			yield return Timing.WaitForSeconds(.15f);
		}
	}
}
