using UnityEngine;
using UnityEngine.UI;

public class MenuController : MonoBehaviour
{
	protected BlackMaskController mask;
	private CanvasGroup group;

	public float appearTime = 1f;
	public bool startHidden = true;

	public bool appearFromTop;
	private float offsetY;

	// ---------------------------------------------------------------------------------------------

	public bool visible {
		get {
			// Any y not within 0.01 of the hidden offset counts as visible, including positions in
			// the middle of a slide.
			return !Util.AboutTheSame(transform.localPosition.y, offsetY, 0.01f);
		}
	}

	protected virtual void Awake()
	{
		mask = Util.FindBlackMask();

		// Hidden panels sit one uiWidth above or below the origin; this runs in Awake, before
		// BaseSetup reads it.
		offsetY = Constants.uiWidth * (appearFromTop ? 1 : -1);
		group = GetComponent<CanvasGroup>();
	}

	private void Start()
	{
		BaseSetup();
	}

	protected void BaseSetup()
	{
		if (startHidden) {
			Util.SetLocalPosY(transform, offsetY);
			group.blocksRaycasts = false;
		}

		GetComponent<Image>().color = HeroesMethods.PanelColor(GameController.instance.hero);
	}

	public virtual void Appear()
	{
		mask.FadeIn(0.5f);
		MoveIn();
	}

	public void MoveIn()
	{
		LeanTween
			.moveLocalY(gameObject, 0, appearTime)
			.setIgnoreTimeScale(true)
			.setEaseOutBack()
			.setOvershoot(0.5f)
			.setOnComplete(MakeInteractive);
	}

	private void MakeInteractive()
	{
		group.blocksRaycasts = true;
	}

	public virtual void Disappear()
	{
		mask.FadeOut();
		MoveOut();
	}

	public void MoveOut()
	{
		// Input is blocked at once rather than after the tween ends, so a panel can't be clicked
		// while it slides away.
		group.blocksRaycasts = false;

		LeanTween
			.moveLocalY(gameObject, offsetY, appearTime)
			.setIgnoreTimeScale(true)
			.setEaseInBack()
			.setOvershoot(0.5f);
	}
}
