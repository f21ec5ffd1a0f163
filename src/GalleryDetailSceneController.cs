/*
 * Shows one gallery picture full-screen and lets the user pan it, pinch-zoom it, share it or
 * delete it. Start picks the item, then the Setup coroutine downloads the picture from its url,
 * sizes it, fades it in and only then subscribes to orientation changes. AdaptPictureToScreen sets
 * the fit and fill sizes that bound zooming, and SetPosition keeps the picture's edges from
 * pulling inside the ui rect. Share raises a flag that OnApplicationFocus consumes to offer a
 * share bonus once the app regains focus.
 */
using UnityEngine;
using UnityEngine.UI;
using MovementEffects;

using System.Collections.Generic;

public class GalleryDetailSceneController : SceneController {
	public RawImage picture;
	public RectTransform ui;
	public AlertDialogController alert;

	GalleryManager gallery;
	GalleryItem item;
	RectTransform pictureT;

	/// <summary>
	/// minSize aspect-fits the texture inside ui and maxSize aspect-fills it. Both are recomputed
	/// by AdaptPictureToScreen and serve as SetSize's zoom bounds.
	/// </summary>
	Vector2 minSize;
	Vector2 maxSize;

	public RectTransform shareButton, deleteButton;
	public TransactionDialogController transaction;
	/// <summary>
	/// Set by Share and cleared on the first focus gain afterwards, so each share offers the bonus
	/// once.
	/// </summary>
	bool sharing;
	/// <summary>
	/// Downloaded in Setup and destroyed in OnDestroy.
	/// </summary>
	Texture2D texture;

	void Awake() {
		pictureT = picture.GetComponent<RectTransform>();
		gallery = GameController.instance.gallery;
	}

	void Start() {
		InitScene();
		StartTutorialIfNeeded();

		item = GameController.instance.galleryCurrentItem;
		// With no selected item, the gallery is loaded and its first item is shown.
		if (item == null) {
			gallery.Load();
			item = gallery.first;
		}
		Util.RunCoroutine(Setup(), gameObject);

		alert.messageRes = "dialog_delete_picture";
		alert.Setup();
	}

	/// <summary>
	/// The tutorial spotlights come from button positions that move with the layout, so the steps
	/// are rebuilt. The picture is also reset to fit size and centred.
	/// </summary>
	void OnOrientationChange(ScreenOrientation orientation) {		
		tutorial.steps = BuildTutorialSteps();
		AdaptPictureToScreen();
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();

		var step = new TutorialStep();
		step.spotlightTargetUi = shareButton.position;
		step.spotlightRadius = 140;
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_galleryDetail.message1", "galleryDetail_owl_1") };
		steps.Add(step);

		step = new TutorialStep();
		step.spotlightTargetUi = deleteButton.position;
		step.spotlightRadius = 140;
		step.balloonSteps = new[] { BalloonStep.Build("tutorial_galleryDetail.message2", "galleryDetail_owl_2") };
		steps.Add(step);

		return steps;
	}

	IEnumerator<float> Setup() {
		// Kept invisible until the texture arrives, then faded in over half a second.
		picture.canvasRenderer.SetAlpha(0);

		var www = new WWW(item.url);
		yield return Timing.WaitUntilDone(www);

		texture = www.texture;
		AdaptPictureToScreen();
		picture.texture = texture;
		picture.CrossFadeAlpha(1, 0.5f, ignoreTimeScale:false);

		// Subscribed only after the texture exists, because AdaptPictureToScreen reads its width
		// and height.
		GetComponent<OrientationController>().onOrientationChange += OnOrientationChange;
	}

	void AdaptPictureToScreen() {
		minSize = Util.AspectFitRatio(texture.width, texture.height, ui.sizeDelta.x, ui.sizeDelta.y);
		maxSize = Util.AspectFillRatio(texture.width, texture.height, ui.sizeDelta.x, ui.sizeDelta.y);

		pictureT.sizeDelta = minSize;
		pictureT.anchoredPosition = Vector2.zero;
	}

	void Update() {
		// Runs every frame. Pan ignores a zero delta and Zoom ignores a scale of exactly 1, so an
		// idle frame changes nothing.
		var fingers = Lean.Touch.LeanTouch.GetFingers(true, 0, null);
		this.Pan(Lean.Touch.LeanGesture.GetScreenDelta(fingers));
		this.Zoom(Lean.Touch.LeanGesture.GetPinchScale(fingers));
	}

	public void Zoom(float amount) {
		if (amount == 1) return;
		// Uniform scaling keeps the aspect ratio. For example, a pinch of 1.1 turns 500x400 into
		// 550x440 before clamping.
		var size = pictureT.sizeDelta * amount;
		SetSize(size);

		// Pan with a zero offset returns at once, so the real work here is SetPosition re-clamping
		// the old position against the new size.
		Pan(Vector2.zero);
		SetPosition(pictureT.anchoredPosition);
	}

	void SetSize(Vector2 size) {
		// Only x is compared. Sizes scale uniformly and both bounds share the texture's aspect, so
		// snapping the whole vector keeps the proportions.
		if (size.x > maxSize.x) {
			size = maxSize;
		}
		if (size.x < minSize.x) {
			size = minSize;
		}
		pictureT.sizeDelta = size;
	}

	public void Pan(Vector2 offset) {
		if (offset == Vector2.zero) return;
		// The finger delta is in screen pixels and is converted to ui units before it is added.
		var pos = pictureT.anchoredPosition + (offset * Constants.screenToUiRatio);

		SetPosition(pos);
	}

	void SetPosition(Vector2 pos) {
		// The picture may move by half its overflow each way. For example, a picture 800 wide in a
		// 600-wide ui gives diff 200, so x stays within -100..100. A picture that is not larger on
		// an axis stays centred at 0.
		var diff = pictureT.sizeDelta - ui.sizeDelta;
		if (diff.x > 0) {
			pos.x = Mathf.Clamp(pos.x, -diff.x / 2, diff.x / 2);
		} else {
			pos.x = 0;
		}
		if (diff.y > 0) {
			pos.y = Mathf.Clamp(pos.y, -diff.y / 2, diff.y / 2);
		} else {
			pos.y = 0;
		}
		pictureT.anchoredPosition = pos;
	}

	public void Delete() {
		// The neighbour is found before the delete, preferring Next and using Prev when Next is
		// null. It is stored so that the next scene opens on that item.
		var next = gallery.Next(item) ?? gallery.Prev(item);
		GameController.instance.galleryCurrentItem = next;
		gallery.Delete(item);

		// The scene returns when pictures remain; otherwise it leaves for the House scene.
		if (gallery.count > 0) {
			GoBack();
		} else {
			FadeToScene(Scenes.House);
		}
	}

	public void Share() {
		sharing = true;
		NativeShare.Share(item);
	}

	void OnApplicationFocus(bool hasFocus) {
		if (sharing && hasFocus) {
			sharing = false;
			DisplayBonus(Bonuses.Share, "bonus_share", 10);
		}
	}

	void DisplayBonus(Bonuses bonus, string message, int stars) {
		var userId = GameController.instance.loggedUser;
		// -1 means no user is logged in, and no bonus is offered then.
		if (userId == -1) return;

		var dailySettings = GameController.instance.persistence.dailyBonusSettings;
		dailySettings.SetupIfNeeded();
		var data = dailySettings.GetBonusOrCreate(userId, bonus.Name(), fillWhenNew:true);
		// The dialog is shown only when this user's stored count for the bonus is zero.
		if (data.count == 0) {
			transaction.bonus = bonus;
			transaction.messageRes = message;
			transaction.stars = stars;
			transaction.potions = 0;
			transaction.ShowBonus();
		}
	}

	void OnDestroy() {
		Destroy(texture);
	}
}
