/*
 * Runs one hole of the whack game. Show pops the image up, StayUp wobbles it for a randomized
 * time, and then Hide lowers it. Hit reacts only once per appearance: it swaps to a whack sprite,
 * reports a hit to the scene, shakes, then retreats. The hit flag decides whether HidingComplete
 * reports a miss. Friendly holes invert the outcome: hitting costs energy and vibrates the device.
 */
using UnityEngine;
using UnityEngine.UI;
using MelbeRia;

public class WhackGermHoleController : MonoBehaviour
{
	public Image image;
	public ParticleSystem stars, feathers;
	public PlusOneController plusOne;
	public bool friendly;

	public bool showing;
	public float timing = 1f;
	bool hit;

	RectTransform imageT;

	AssetsIndexController index;
	WhackGermsSceneController scene;

	/// <summary>
	/// These are anchored y positions of the image: visible above, hidden below.
	/// </summary>
	const float upPosition = -200f;
	const float downPosition = -700f;

	void Awake()
	{
		scene = Util.FindScene<WhackGermsSceneController>();
		index = Util.FindAssetsIndex();
		imageT = image.GetComponent<RectTransform>();
		plusOne.Setup();
	}

	void Start()
	{
		imageT.anchoredPosition = new Vector2(0, downPosition);
	}

	public void Reset()
	{
		image.transform.localScale = Vector3.one;
		if (showing)
		{
			// Cancelling drops the pending Hide or HidingComplete, so a reset hole reports no
			// miss.
			LeanTween.cancel(image.gameObject);
			LeanTween.moveY(imageT, downPosition, 0.1f);
			showing = false;
		}

		hit = false;
		feathers.Stop();
		stars.Stop();
	}

	public void Show()
	{
		hit = false;
		showing = true;
		image.sprite = index.GetSprite(SpriteName());
		imageT.anchoredPosition = new Vector2(0, downPosition);
		LeanTween.moveY(imageT, upPosition, 0.25f).setEaseOutBack().setOnComplete(StayUp);
	}

	void StayUp()
	{
		float shakeDuration = friendly ? 0.75f : 0.2f;
		float personalTiming = Util.RandomInNeighbourhood(timing, 0.25f);
		// Example: timing 1 drawn as 1.1 with a 0.2 enemy shake gives 6 swings of about 0.18
		// seconds each.
		int count = Mathf.CeilToInt(personalTiming / shakeDuration);
		LeanTween.scaleY(image.gameObject, 1.05f, personalTiming / count).setLoopPingPong().setRepeat(count).setOnComplete(Hide);
	}

	string SpriteName()
	{
		return "germ_" + (friendly ? "owl" : GameController.instance.hero.Name());
	}

	public void Hit()
	{
		// Extra taps are ignored until Show or Reset clears the flag.
		if (hit)
			return;

		hit = true;

		// The image snaps fully up, since the pop-up tween may still be partway through.
		imageT.anchoredPosition = new Vector2(0f, upPosition);

		image.transform.localScale = Vector3.one;

		var slapSprite = index.GetSprite(SpriteName() + ".whack");
		if (slapSprite != null)
			image.sprite = slapSprite;

		bool good = !friendly;
		var hitDesc = new GameHitDesc { goodHit = good };

		if (friendly)
		{
			hitDesc.energyChange = -0.5f;
			Handheld.Vibrate();
			feathers.Play();
		}
		else
		{
			hitDesc.energyChange = 0.03f;
			hitDesc.points = 100;

			plusOne.goodHitPoints = hitDesc.points;

			stars.Play();
		}

		scene.OnHit(hitDesc);
		plusOne.AppearAndFade(hitDesc.goodHit, false);

		// Cancelling the wobble also drops its Hide callback, so Retreat is the only way down
		// after a hit.
		LeanTween.cancel(image.gameObject);
		LeanTween.moveX(imageT, 20f, 0.25f).setEaseShake().setRepeat(2).setOnComplete(Retreat);
	}

	void Retreat()
	{
		stars.Stop();
		LeanTween.moveY(imageT, downPosition, 0.5f).setOnComplete(HidingComplete);
	}

	void HidingComplete()
	{
		// Only an appearance that ended unhit counts as a miss, and the scene is told whether it
		// was friendly.
		if (!hit)
			scene.OnMiss(friendly);
		showing = false;
	}

	public void Hide()
	{
		image.transform.localScale = Vector3.one;
		LeanTween.moveY(imageT, downPosition, 0.25f).setEaseInBack().setOnComplete(HidingComplete);
	}
}
