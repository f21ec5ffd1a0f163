/*
 * Gives a die a random orientation at start and tweens to a new one on each Roll.
 */
using UnityEngine;

public class MagicDieController : MonoBehaviour
{
	// ---------------------------------------------------------------------------------------------

	private void Start()
	{
		transform.localEulerAngles = RandomVectorAngle();
	}

	public void Roll()
	{
		LeanTween
			.rotate(gameObject, RandomVectorAngle(), 1)
			.setEaseOutBack();
	}

	private Vector3 RandomVectorAngle()
	{
		return new Vector3(RandomAngle(), RandomAngle(), RandomAngle());
	}

	private int RandomAngle()
	{
		// Multiplying by 90 keeps every axis on a right angle, so the die always ends
		// face-aligned.
		return Util.RandomInt(4) * 90;
	}
}
