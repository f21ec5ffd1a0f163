using System.Collections.Generic;
using Lean.Touch;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One slot of the gallery strip: a picture's thumbnail and date. A tap opens the picture; a drag
/// that starts on a polaroid scrolls the strip.
/// </summary>
public class PolaroidController : MonoBehaviour {

	public SpriteRenderer picture;
	public Text label;
	// The thumbnail fits inside this size, in world units.
	public Vector2 frameSize = new Vector2(10, 10);

	private GalleryItem _item;
	private Texture2D texture;
	private LeanFinger dragFinger;
	private GallerySceneController scene;
	private Camera cam;

	public GalleryItem item {
		get { return _item; }
	}

	void Awake() {
		cam = Camera.main;
		scene = Util.FindScene<GallerySceneController>();
	}

	public void Setup(GalleryItem item) {
		_item = item;
		label.text = item.label;
		Util.KillCoroutines(gameObject);
		Util.RunCoroutine(LoadThumbnail(), gameObject);
	}

	IEnumerator<float> LoadThumbnail() {
		WWW www = new WWW(_item.url);
		yield return Timing.WaitUntilDone(www);

		Destroy(texture);
		texture = www.texture;
		picture.sprite = Util.CreateSprite(texture);
		Vector2 fit = Util.AspectFitRatio(texture.width, texture.height, frameSize.x, frameSize.y);
		picture.transform.localScale = Vector3.one * fit.x / picture.sprite.bounds.size.x;
	}

	void OnEnable() {
		LeanTouch.OnFingerDown += OnFingerDown;
		LeanTouch.OnFingerTap += OnFingerTap;
	}

	void OnDisable() {
		LeanTouch.OnFingerDown -= OnFingerDown;
		LeanTouch.OnFingerTap -= OnFingerTap;
	}

	void Update() {
		if (dragFinger == null) {
			return;
		}
		// The strip follows the finger: moving it left brings the older pictures in.
		Vector3 delta = cam.ScreenToWorldPoint(dragFinger.ScreenPosition) - cam.ScreenToWorldPoint(dragFinger.LastScreenPosition);
		scene.Scroll(-delta.x);
		if (dragFinger.Up) {
			dragFinger = null;
		}
	}

	void OnFingerDown(LeanFinger finger) {
		if (Touched(finger)) {
			dragFinger = finger;
		}
	}

	void OnFingerTap(LeanFinger finger) {
		if (_item == null || !Touched(finger)) {
			return;
		}
		GameController.instance.galleryCurrentItem = _item;
		scene.FadeToScene(Scenes.GalleryDetail);
	}

	bool Touched(LeanFinger finger) {
		Collider2D touched = Physics2D.OverlapPoint(finger.GetWorldPosition(1f));
		return touched != null && touched.GetComponentInParent<PolaroidController>() == this;
	}

	void OnDestroy() {
		Destroy(texture);
	}
}
