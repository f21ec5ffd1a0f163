/*
 * Slides an island, together with its name label, in and out horizontally over one second. Trail
 * renderers are cleared and switched off before a slide out and switched on again after a slide
 * in, and every entry also calls the child HeroPanelController's Setup.
 */
using UnityEngine;

public class IslandSlideController : MonoBehaviour
{
	public Transform islandName;
	public float left = -30f;
	public float right = 30f;

	private HeroPanelController panel;

	// ---------------------------------------------------------------------------------------------

	private void Awake()
	{
		DisableTrails();

		// A 4:3 screen gives 1.333 - 1.778 = -0.444, so the name moves down by about 1 unit;
		// screens as wide as 16:9 or wider leave it alone.
		float aspectDifference = Camera.main.aspect - (16f / 9f);
		if (aspectDifference < 0) {
			Vector3 pos = islandName.transform.position;
			pos.y += aspectDifference * 2.25f;
			islandName.transform.position = pos;
		}

		panel = GetComponentInChildren<HeroPanelController>();
	}

	private float Slide(float from, float to)
	{
		LeanTween
			.moveX(gameObject, to, 1)
			.setFrom(from)
			.setEaseInOutQuad();

		// The label moves a tenth as far around its own base of 7.5: sliding to -30 puts it at
		// 4.5, and sliding to 0 puts it at 7.5.
		LeanTween
			.moveLocalX(islandName.gameObject, 7.5f + (to / 10f), 1)
			.setFrom(7.5f + (from / 10f))
			.setEaseInOutCubic();

		// This value must match the tween length above, because callers use it to time
		// EnableTrails.
		return 1f;
	}

	public void Select()
	{
		transform.position = Vector3.zero;

		EnableTrails();
		panel.Setup();
	}

	public void SlideInLeft()
	{
		float time = Slide(left, 0);
		// Invoke looks the method up by its string name, so renaming EnableTrails breaks this call
		// without any compile error.
		Invoke("EnableTrails", time);

		panel.Setup();
	}

	public void SlideInRight()
	{
		float time = Slide(right, 0);
		Invoke("EnableTrails", time);

		panel.Setup();
	}

	public void SlideOutLeft()
	{
		DisableTrails();
		Slide(0, left);
	}

	public void SlideOutRight()
	{
		DisableTrails();
		Slide(0, right);
	}

	public void EnableTrails()
	{
		SetTrails(true);
	}

	public void DisableTrails()
	{
		SetTrails(false);
	}

	private void SetTrails(bool enable)
	{
		TrailRenderer[] renderers = GetComponentsInChildren<TrailRenderer>();
		foreach (TrailRenderer r in renderers) {
			// Clearing first drops any old trail points, so trails don't streak between the old
			// and new positions.
			r.Clear();
			r.enabled = enable;
		}
	}
}
