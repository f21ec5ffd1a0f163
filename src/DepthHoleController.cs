/*
 * Animates a three-part opening. The center piece is scaled along x by stretch, and the left and
 * right pieces sit at plus and minus stretch/2, so the ends stay on the center's edges. Opening
 * scales the whole object from zero up to its starting scale over 0.5 s, then widens stretch from
 * 0. Closing narrows stretch first, then scales to zero. The scale captured in Start is the target
 * for Open, so Start must run before any Open.
 */
using UnityEngine;

public class DepthHoleController : MonoBehaviour {
    public float stretch = 0.0f;
    public bool open = false;

    public GameObject left, right, center;

    public bool animating {get; private set;}

    private Vector3 openScale;

	void Start () {
        // Captured before a closed hole is zeroed below; Open tweens back to this scale.
        this.openScale = this.transform.localScale;

        if (this.open) {
            this.UpdateShape(this.stretch);
        }
        else {
            this.transform.localScale = Vector3.zero;
            this.UpdateShape(0);
        }
	}

    public void SetStretch(float stretch) {
        if (stretch < 0.0f) {
            stretch = 0;
        }

        // An equal value skips reshaping.
        if (this.stretch == stretch) {
            return;
        }
        this.stretch = stretch;
        this.UpdateShape(stretch);
    }

    void UpdateShape(float stretch) {
        this.center.transform.localScale = new Vector3(stretch, 1, 1);
        this.right.transform.localPosition = new Vector3(stretch / 2, 0, 0);
        this.left.transform.localPosition = new Vector3(-stretch / 2, 0, 0);
    }

    /// <summary>
    /// animating is cleared only by Done. A call while already in the target state never clears it.
    /// </summary>
    public void Toggle() {
        if (this.animating) {
            return;
        }

        this.animating = true;
        if (this.open) {
            this.Close();
        }
        else {
            this.Open();
        }
    }

    public void Open() {
        if (this.open) {
            return;
        }
        this.open = true;

        // Widening time grows with width: stretch 3 gives 0.5 s.
        float stretchDuration = this.stretch / 6;

        LTDescr scale = LeanTween.scale(this.gameObject, this.openScale, 0.5f).setEaseInSine();

        if (this.stretch > 0) {
            // The 0.5 s delay matches the scale tween, so widening starts once the object is full
            // size, and this last tween calls Done.
            LeanTween.value(0, this.stretch, stretchDuration).setDelay(0.5f).setEaseOutSine().setOnUpdate(this.UpdateShape).setOnComplete(this.Done);
        }
        else {
            // With no stretch tween, the scale tween is the last step and clears animating.
            scale.setOnComplete(this.Done);
        }
    }

    public void Close() {
        if (!this.open) {
            return;
        }
        this.open = false;

        float stretchDuration = this.stretch / 6;

        if (this.stretch > 0) {
            LeanTween.value(this.stretch, 0, stretchDuration).setEaseInSine().setOnUpdate(this.UpdateShape);
        }

        // Delaying by stretchDuration lets the narrowing finish before the shrink, which then
        // calls Done.
        LeanTween.scale(this.gameObject, Vector3.zero, 0.5f).setDelay(stretchDuration).setEaseOutSine().setOnComplete(this.Done);
    }

    void Done() {
        this.animating = false;
    }
}
