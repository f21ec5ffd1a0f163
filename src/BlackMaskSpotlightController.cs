/*
 * Cuts a spotlight out of a black mask using a hole image plus four rectangles (leftTop, topRight,
 * rightBottom, bottomLeft) that cover the rest of the screen. The spotlight position is stored as
 * anchors in the normalized 0–1 range, and the rectangles are offset from that point by half the
 * spotlight size. Size and position animate in separate coroutines over transitionDuration, each
 * starting from lastSize or lastTarget. Reset kills all of them and sets both values to zero, and
 * the first non-zero target after a Reset snaps into place without animation.
 */
using System.Collections.Generic;
using MovementEffects;
using UnityEngine;
using UnityEngine.UI;

public class BlackMaskSpotlightController : MonoBehaviour {
    public float transitionDuration = 1f;
    public RectTransform hole;
    public RectTransform leftTop;
    public RectTransform topRight;
    public RectTransform rightBottom;
    public RectTransform bottomLeft;

    CoroutineHandle sizeHandle;
    CoroutineHandle moveHandle;

    /// <summary>
    /// This flag is true after Reset, so the first real target snaps into place instead of sliding
    /// in from the zero anchor.
    /// </summary>
    bool firstTarget;
    Vector2 lastTarget;
    Vector2 lastSize;

    float holeSpriteSize;
    float holeSpritePpu;

    void Awake () {
        Sprite holeSprite = hole.GetComponent<Image>().sprite;
        holeSpritePpu = holeSprite.pixelsPerUnit;
        holeSpriteSize = holeSprite.bounds.size.x;
        Reset();
    }

    public void Reset () {
        Util.KillCoroutines(this.gameObject);

        firstTarget = true;
        SetSpotlightSize(Vector2.zero);
        SetSpotlightTarget(Vector2.zero);
    }

    void StopSizeCoroutine () {
        Timing.KillCoroutines(sizeHandle);
    }

    void StopTargetCoroutine () {
        Timing.KillCoroutines(moveHandle);
    }

    public void ChangeSpotlightSize (Vector2 size) {
        // Any running size tween is stopped first. A new tween then starts from the intermediate
        // lastSize, so the spotlight does not jump.
        StopSizeCoroutine();

        if (lastSize == size) {
            return;
        }

        sizeHandle = Util.RunCoroutine(ChangeSpotlightSizeCr(size), this.gameObject);
    }

    IEnumerator<float> ChangeSpotlightSizeCr (Vector2 to) {
        float progress = 0f;
        Vector2 from = lastSize;
        while (progress < 1f) {
            SetSpotlightSize(Vector2.Lerp(from, to, progress));
            progress += Time.deltaTime / transitionDuration;
            yield return 0f;
        }
        SetSpotlightSize(to);
    }

    void SetSpotlightSize (Vector2 size) {
        lastSize = size;

        float minSize = Mathf.Min(size.x, size.y);
        // The scale is minSize divided by the sprite's pixel width (bounds size × pixels per
        // unit), so the scaled hole's shorter side equals minSize.
        float scale = minSize / holeSpriteSize / holeSpritePpu;
        hole.localScale = new Vector3(scale, scale, 1);

        float maxSize = Mathf.Max(size.x, size.y);
        // sizeDelta stretches the longer axis before scaling. For size (200, 100) with sprite
        // pixel width P, the hole gets sizeDelta (2P, P) and scale 100/P, which gives 200 × 100. A
        // zero component gives 0 here instead of dividing by zero.
        float sizeDeltaX = size.y == 0 ? 0 : maxSize / size.y * holeSpriteSize * holeSpritePpu;
        float sizeDeltaY = size.x == 0 ? 0 : maxSize / size.x * holeSpriteSize * holeSpritePpu;
        hole.sizeDelta = new Vector2(sizeDeltaX, sizeDeltaY);

        // Each rectangle is inset from the spotlight anchor by half the spotlight size, leaving a
        // gap exactly as large as the spotlight.
        Vector2 halfSize = size / 2f;
        leftTop.offsetMin = new Vector2(0, halfSize.y);
        leftTop.offsetMax = new Vector2(halfSize.x, 0);
        topRight.offsetMin = new Vector2(halfSize.x, -halfSize.y);
        rightBottom.offsetMin = new Vector2(-halfSize.x, 0);
        rightBottom.offsetMax = new Vector2(0, -halfSize.y);
        bottomLeft.offsetMax = new Vector2(-halfSize.x, halfSize.y);
    }

    public void MoveSpotlightTo (Vector2 target) {
        StopTargetCoroutine();

        // A zero target is ignored, but only after any running move has been stopped, so passing
        // zero freezes the spotlight in place.
        if (Vector2.zero == target) {
            return;
        }

        if (lastTarget == target) {
            return;
        }

        if (firstTarget) {
            SetSpotlightTarget(target);
            firstTarget = false;
            return;
        }

        moveHandle = Util.RunCoroutine(MoveSpotlightCr(target), this.gameObject);
    }

    IEnumerator<float> MoveSpotlightCr (Vector2 to) {
        float progress = 0f;
        Vector2 from = lastTarget;
        while (progress < 1f) {
            SetSpotlightTarget(Vector2.Lerp(from, to, progress));
            progress += Time.deltaTime / transitionDuration;
            yield return 0f;
        }
        SetSpotlightTarget(to);
    }

    void SetSpotlightTarget (Vector2 target) {
        lastTarget = target;

        // The target is used directly as an anchor, so it must lie in the normalized 0–1 screen
        // range.
        hole.anchorMin = target;
        hole.anchorMax = target;

        leftTop.anchorMin = new Vector2(0f, target.y);
        leftTop.anchorMax = new Vector2(target.x, 1f);

        topRight.anchorMin = target;

        rightBottom.anchorMin = new Vector2(target.x, 0f);
        rightBottom.anchorMax = new Vector2(1f, target.y);

        bottomLeft.anchorMax = target;
    }
}
