using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's stars and potions, kept across runs, and the panel that shows them counting up or
/// down.
/// </summary>
public class WalletController : MonoBehaviour {

	public Text starsLabel;
	public Text potionsLabel;
	public GameObject starsRow;
	public float fadeTime = 0.5f;
	/// <summary>
	/// Seconds of count animation per unit, and at most.
	/// </summary>
	public float countTimePerUnit = 0.1f;
	public float maxCountTime = 3f;

	public int stars { get; private set; }
	public int potions { get; private set; }

	private CanvasGroup group;
	private bool visible;
	private bool setup;

	void Awake() {
		group = GetComponent<CanvasGroup>();
		group.alpha = 0;
	}

	void Start() {
		SetupIfNeeded();
	}

	public void SetupIfNeeded() {
		if (setup) {
			return;
		}
		setup = true;
		stars = PlayerPrefs.GetInt("stars", 0);
		potions = PlayerPrefs.GetInt("potions", 0);
		starsLabel.text = Util.Format(stars);
		potionsLabel.text = Util.Format(potions);
	}

	/// <summary>
	/// Returns true when this call brought the wallet up, so the caller knows to take it away.
	/// </summary>
	public bool Appear(bool potionsOnly) {
		SetupIfNeeded();
		starsRow.SetActive(!potionsOnly);
		if (visible) {
			return false;
		}
		visible = true;
		LeanTween.cancel(gameObject);
		LeanTween.alphaCanvas(group, 1, fadeTime);
		return true;
	}

	/// <summary>
	/// A delayed fade-out lets a fade-in still running finish first.
	/// </summary>
	public void Disappear(float delay = 0) {
		visible = false;
		if (delay == 0) {
			LeanTween.cancel(gameObject);
		}
		LeanTween.alphaCanvas(group, 0, fadeTime).setDelay(delay);
	}

	/// <summary>
	/// Payments are negative. Either sign is compared by its size, as the callers use both.
	/// </summary>
	public bool CanAfford(int stars, int potions) {
		SetupIfNeeded();
		return Mathf.Abs(stars) <= this.stars && Mathf.Abs(potions) <= this.potions;
	}

	/// <summary>
	/// Returns the seconds until the count has finished moving.
	/// </summary>
	public float AddStars(int amount, float delay = 0) {
		SetupIfNeeded();
		int from = stars;
		stars += amount;
		PlayerPrefs.SetInt("stars", stars);
		return delay + Count(starsLabel, from, stars, delay);
	}

	public float AddPotions(int amount) {
		SetupIfNeeded();
		int from = potions;
		potions += amount;
		PlayerPrefs.SetInt("potions", potions);
		return Count(potionsLabel, from, potions, 0);
	}

	float Count(Text label, int from, int to, float delay) {
		if (from == to) {
			return 0;
		}
		float time = Mathf.Min(maxCountTime, Mathf.Abs(to - from) * countTimePerUnit);
		LeanTween.value(from, to, time).setDelay(delay).setOnUpdate(v => label.text = Util.Format(Mathf.RoundToInt(v)));
		return time;
	}
}
