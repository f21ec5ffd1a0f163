/*
 * Handles hits on a dojo target. Friendly targets may start flipped and never score. A star
 * hitting a non-friendly target flips its sign, shows the points and reports a 100-point, +0.3
 * energy hit to the dojo scene. Any hard impact cancels the tweens on the target's parent.
 */
using UnityEngine;
using MelbeRia;

public class WataDojoTargetController : MonoBehaviour
{
	public bool friendly;
	public Transform sign;

	PlusOneController plusOne;

	public void Setup()
	{
		plusOne = GetComponentInChildren<PlusOneController>();
		if (plusOne != null)
			plusOne.Setup();
		if (friendly && Util.RandomBool())
		{
			Flip();
		}

	}


	void OnCollisionEnter(Collision  coll)
	{
		if (coll.relativeVelocity.magnitude > 5f)
		{
			// The panel tweens its own object, so a hard hit on a target parented directly to a
			// panel freezes that panel.
			LeanTween.cancel(transform.parent.gameObject);
		}

		if (!friendly)
		{
			var star = coll.gameObject.GetComponent<WataDojoStarController>();
			if (star != null)
			{
				Flip();
				var hit = new GameHitDesc();
				hit.points = 100;
				hit.energyChange = 0.3f;

				plusOne.goodHitPoints = hit.points;
				plusOne.AppearAndFade(true, false);

				Util.FindScene<WataDojoSceneController>().OnHit(hit);
			}
		}
	}

	void Flip()
	{
		var e = sign.transform.localEulerAngles;
		// Mirrors the sign's yaw: 30 becomes 330, and 0 becomes 360, which looks the same.
		e.y = 360f - e.y;
		sign.transform.localEulerAngles = e;
	}
}
