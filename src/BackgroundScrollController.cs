/*
 * Scrolls a background horizontally by wrapping its world x into a 30-unit span, and moves the
 * follower panel one span to the opposite side so that two panels cover the view.
 */
using UnityEngine;

public class BackgroundScrollController : MonoBehaviour {
    private const float boundMargin = 30f;
    public Transform follower;

    public void SetPosX(float x) {
        // C#'s % keeps the sign of the dividend, so 45 becomes 15 and -45 becomes -15, which keeps
        // x strictly between -30 and 30.
        x = x % boundMargin;

        Vector3 pos = transform.position;
        pos.x = x;
        transform.position = pos;

        Vector3 tPos = follower.localPosition;
        if (x < 0 && tPos.x != boundMargin) {
            follower.localPosition = new Vector3(boundMargin, tPos.y, 0);
        } else if (x > 0 && tPos.x != -boundMargin) {
            follower.localPosition = new Vector3(-boundMargin, tPos.y, 0);
        }
    }

    public void OffsetX(float offset) {
        SetPosX(transform.position.x + offset);
    }

}
