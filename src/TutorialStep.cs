/*
 * Settings for one tutorial step: duration, backdrop opacity, balloon steps, spotlight geometry
 * and an optional action.
 */
using UnityEngine;

public class TutorialStep {
    public int duration;

    public float backdropOpacity = 0.5f;
    public BalloonStep[] balloonSteps;

    public Vector2 spotlightSize;

    public Vector2 spotlightTarget;

    public Vector2 spotlightTargetUi;
    /// <summary>
    /// The setter makes size (r, r) and the getter returns its length, so setting 2 reads back
    /// about 2.83.
    /// </summary>
    public float spotlightRadius {
        get {
            return this.spotlightSize.magnitude;
        }
        set {
            this.spotlightSize = new Vector2(value, value);
        }
    }

    public System.Action action;
}
