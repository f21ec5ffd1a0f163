/*
 * Shows the gallery as a horizontal strip of polaroids using a small pool of instances that is
 * recycled while scrolling. totalScroll is clamped to the span of all items and drives both the
 * background and the polaroid positions. comfortZone is the scroll range the current pool covers.
 * Leaving it calls JumpLeft or JumpRight, which reload the polaroid at one end with the next item,
 * rotate poolOrder so that polaroid becomes the other end, and shift comfortZone and jumps by one
 * spacing.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class GallerySceneController : SceneController {
	[Range(3, 10)]
	public int maxPoolSize;
	public BackgroundScrollController background;
	public PolaroidController polaroidPrefab;

	GalleryManager gallery;
	int poolSize;
	int poolLast;
	PolaroidController[] pool;
	/// <summary>
	/// poolOrder[i] is the pool index of the polaroid in on-screen slot i, left to right.
	/// </summary>
	int[] poolOrder;

	Range scrollRange;
	Range comfortZone;
	float totalScroll;
	/// <summary>
	/// jumps is the gallery index of the item in slot 0. UpdatePolaroidPositions subtracts
	/// jumps*spacing from the scroll.
	/// </summary>
	int jumps;

	public float spacing = 15;

	void Awake() {
		gallery = GameController.instance.gallery;
	}

	void Start() {
		InitScene();
		gallery.Load();
		StartTutorialIfNeeded();

		// An empty gallery gives a pool of zero, and Scroll then returns immediately.
		poolSize = Mathf.Min(gallery.count, maxPoolSize);
		poolLast = poolSize - 1;

		scrollRange = new Range(0, (gallery.count - 1) * spacing);

		pool = new PolaroidController[poolSize];
		poolOrder = new int[poolSize];

		var currentItem = GameController.instance.galleryCurrentItem;
		var currentIndex = gallery.IndexOf(currentItem);

		// The window is centred on the current item and clamped to the list. With 20 items and a
		// pool of 5, index 1 gives -1, which becomes 0, and index 19 gives 17, which becomes 15.
		var firstIndex = currentIndex - (poolSize / 2);
		firstIndex = Mathf.Clamp(firstIndex, 0, gallery.items.Count - poolSize);

		for (int i = 0; i < poolSize; i++) {
			var instance = Instantiate<PolaroidController>(polaroidPrefab);
			instance.Setup(gallery.items[firstIndex + i]);
			instance.transform.position = new Vector2(i * spacing, 0);
			pool[i] = instance;
			poolOrder[i] = i;
		}

		// With spacing 15 and a pool of 5, the zone starts at 7.5..52.5 and is then shifted by
		// firstIndex items.
		comfortZone = new Range(spacing/2, spacing * (poolSize - 1.5f));
		comfortZone.Offset(firstIndex * spacing);
		jumps = firstIndex;

		// totalScroll starts at 0, so for index 0 Scroll sees no change and the loop's layout
		// stays as it is.
		Scroll(currentIndex * spacing);
	}

	protected override List<TutorialStep> BuildTutorialSteps() {
		var steps = new List<TutorialStep>();
		
		// An empty gallery gets only the explanatory messages.
		if (gallery.count == 0) {
			var step = new TutorialStep();
			step.balloonSteps = new[] { 
				BalloonStep.Build("tutorial_gallery_empty.message1", "galleryEmpty_owl_1"),
				BalloonStep.Build("tutorial_gallery_empty.message2", "galleryEmpty_owl_2"),
				BalloonStep.Build("tutorial_gallery_empty.message3", "galleryEmpty_owl_3"),
			};
			steps.Add(step);
			return steps;
		}

		var step1 = new TutorialStep();
		step1.balloonSteps = new[] { 
			BalloonStep.Build("tutorial_gallery.message1", "gallery_owl_1"),
			BalloonStep.Build("tutorial_gallery.message2", "gallery_owl_2"),
		};
		steps.Add(step1);

		var step2 = new TutorialStep();
		step2.balloonSteps = new[] { 
			BalloonStep.Build("tutorial_gallery.message3", "gallery_owl_3")
		};
		step2.action = delegate() {
			tutorial.DragTutorial();
		};
		steps.Add(step2);

		var step3 = new TutorialStep();
		step3.balloonSteps = new[] { 
			BalloonStep.Build("tutorial_gallery.message4", "gallery_owl_4")
		};
		steps.Add(step3);

		return steps;
	}

	public void Scroll(float distance) {
		if (pool.Length == 0) return;

		// A scroll that the clamp leaves unchanged moves nothing.
		var newTotal = scrollRange.Clamp(totalScroll + distance);
		if (newTotal == totalScroll) {
			return;
		}
		totalScroll = newTotal;

		background.SetPosX(-totalScroll);

		// At most one jump happens per call.
		switch (comfortZone.CompareValue(totalScroll)) {
			case -1: JumpLeft(); break;
			case 1: JumpRight(); break;
			default: break;
		}
		UpdatePolaroidPositions();
	}

	void UpdatePolaroidPositions() {
		// For example, totalScroll 37 with jumps 2 and spacing 15 gives a remainder of 7. Slot 0
		// is then drawn at x=-7 and slot 1 at x=8.
		var spacingRemainder = totalScroll - (jumps * spacing);
		for (int i = 0; i < poolSize; i++) {
			var x = -spacingRemainder + i * spacing;
			var polaroid = pool[poolOrder[i]];
			polaroid.transform.position = new Vector2(x, 0);
		}	
	}

	void JumpRight() {
		//avoid reusing first polaroids again
		var last = pool[poolOrder[poolLast]].item;
		// Nothing is recycled once the rightmost polaroid already holds the last item.
		if (last == gallery.last) {
			return;
		}

		// For example, totalScroll 55 with spacing 15 gives floor 3, plus 2, which loads item 5.
		var nextIndex = Mathf.FloorToInt(totalScroll / spacing) + 2;
		// The leftmost slot's polaroid is reused as the new right end.
		var target = pool[poolOrder[0]];
		target.Setup(gallery.items[nextIndex]);

		RotatePool(left:true);
		comfortZone.Offset(spacing);
		jumps++;
	}

	void JumpLeft() {
		//avoid reusing last polaroids again
		var first = pool[poolOrder[0]].item;
		if (first == gallery.first) {
			return;
		}

		var nextIndex = Mathf.FloorToInt(totalScroll / spacing) - 1;
		// The rightmost slot's polaroid is reused as the new left end.
		var target = pool[poolOrder[poolLast]];
		target.Setup(gallery.items[nextIndex]);

		RotatePool(left:false);
		comfortZone.Offset(-spacing);
		jumps--;
	}

	void RotatePool(bool left) {
		var array = new int[poolSize];

		var sourceIndex = left ? 1 : 0;
		// Moving left turns [0,1,2,3] into [1,2,3,0]. Moving right turns it into [3,0,1,2].
		Array.Copy(poolOrder, sourceIndex, array, 1-sourceIndex, poolSize-1);

		if (left) {
			array[poolLast] = poolOrder[0];
		} else {
			array[0] = poolOrder[poolLast];
		}

		poolOrder = array;
	}

	public override void GoBack() {
		// Clears the selected item before leaving.
		GameController.instance.galleryCurrentItem = null;
		base.GoBack();
	}
}
