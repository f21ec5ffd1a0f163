using UnityEngine;

/// <summary>
/// A sprite over the photo (the hero's mask, an add-on) that the user moves, scales and turns with
/// the fingers; its centre stays inside the bounds.
/// </summary>
[RequireComponent(typeof(SpriteRenderer), typeof(BoxCollider2D))]
public class PictureOverlayController : MonoBehaviour {

	public PictureOverlayDescriptor descriptor;
	// Scale limits, as multiples of the size given in Setup.
	public float minScale = 0.25f;
	public float maxScale = 4f;

	private Rect bounds;
	private float size;

	public void Setup(PictureOverlayDescriptor descriptor, Rect bounds, float size) {
		this.descriptor = descriptor;
		this.bounds = bounds;
		this.size = size;
		GetComponent<SpriteRenderer>().sprite = Util.FindAssetsIndex().GetSprite(descriptor.imageRes);
		transform.localScale = Vector3.one * size;
	}

	public void Move(Vector2 screenDelta) {
		if (screenDelta == Vector2.zero) {
			return;
		}
		Camera cam = Camera.main;
		Vector3 delta = cam.ScreenToWorldPoint(screenDelta) - cam.ScreenToWorldPoint(Vector3.zero);
		Vector3 pos = transform.position + delta;
		pos.x = Mathf.Clamp(pos.x, bounds.xMin, bounds.xMax);
		pos.y = Mathf.Clamp(pos.y, bounds.yMin, bounds.yMax);
		transform.position = pos;
	}

	public void Scale(float pinchScale) {
		float scale = Mathf.Clamp(transform.localScale.x * pinchScale, size * minScale, size * maxScale);
		transform.localScale = Vector3.one * scale;
	}

	public void Rotate(float twistDegrees) {
		// Twist degrees are clockwise, while a positive angle about z turns counter-clockwise.
		transform.Rotate(0, 0, -twistDegrees);
	}
}
