/*
 * Each frame, places this object on the side opposite its parent: x = 30 when the parent's x is
 * below zero, and x = -30 when it is above zero. At exactly zero the object is left where it is.
 */
using UnityEngine;

public class BackgroundFollowController : MonoBehaviour {

    void Update () {
        var parentPosX = transform.parent.localPosition.x;
        var localPos = transform.localPosition;
        if (parentPosX < 0 && localPos.x != 30) {
            transform.localPosition = new Vector3(30f, localPos.y, 0);
        } else if (parentPosX > 0 && localPos.x != -30) {
            transform.localPosition = new Vector3(-30f, localPos.y, 0);
        }
    }

}
