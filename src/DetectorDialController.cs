/*
 * Turns a dial hand toward targetStatus, 45 degrees per status step, and then wiggles it around
 * that angle in an endless chain, since each tween calls UpdateDial again on completion. Update
 * reads the hand's actual z angle every frame, maps it to a status, and re-localizes the message
 * only when that status changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class DetectorDialController : MonoBehaviour {
    public GameObject hand;
    public Text message;

    public DetectorStatus status {get; private set;}

    public DetectorStatus targetStatus;
    private DetectorStatus lastTargetStatus;

    private int fluctuationDirection = 1;

    void Start() {
        // Starts at 90 degrees, which lies inside the Cold band that Update reads.
        this.hand.transform.eulerAngles = Vector3.forward * 90;

        this.UpdateMessage();
        this.UpdateDial();
    }

    private void UpdateDial() {
        if (this.lastTargetStatus != this.targetStatus) {
            // Example: a target two steps above the last one gives a diff of 2 and a -90 degree
            // turn.
            int statusDiff = (int) this.targetStatus - (int) this.lastTargetStatus;
            LeanTween.rotateAround(this.hand, Vector3.forward, statusDiff * -45, 1f).setEaseOutSine().setOnComplete(this.UpdateDial);

            this.lastTargetStatus = this.targetStatus;
        }
        else {
            // Resting angle: a status of value 2 rests at 0 degrees, and each step above it adds
            // -45.
            int originalRotation = ((int) this.targetStatus - 2) * -45;

            // Flipping the sign swings each wiggle to the other side, by 5 to 19 degrees.
            this.fluctuationDirection = -this.fluctuationDirection;
            int fluctuation = Random.Range(5, 20) * this.fluctuationDirection;
            
            LeanTween.rotateZ(this.hand, originalRotation + fluctuation, 1f).setSpeed(40).setEaseInOutSine().setOnComplete(this.UpdateDial);
        }
    }
    
    void Update() {
        float rotation = this.hand.transform.localEulerAngles.z;

        DetectorStatus lastStatus = this.status;

        // Exactly 180 and anything from 315 round through 0 to 45 fall to Warm.
        if (rotation > 180 && rotation < 315) {
            this.status = DetectorStatus.Hot;
        }
        else if (rotation > 45 && rotation < 180) {
            this.status = DetectorStatus.Cold;
        }
        else {
            this.status = DetectorStatus.Warm;
        }

        if (lastStatus != this.status) {
            this.UpdateMessage();
        }
    }

    private void UpdateMessage() {
        this.message.text = Util.Localize("detector_" + this.status.ToString().ToLowerInvariant());
    }
}
