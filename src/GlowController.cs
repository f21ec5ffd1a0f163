/*
 * Endlessly pulses the object between its starting scale and ten percent larger.
 */
using UnityEngine;
using MelbeRia;

public class GlowController : MonoBehaviour
{
	void Start()
	{
		LeanTween.scale(gameObject, transform.localScale * 1.1f, 1f).setEaseInOutSine().setLoopPingPong();
	}
}
