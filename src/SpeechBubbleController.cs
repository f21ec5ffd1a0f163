/*
 * Moves the bubble onto its target every frame. When is3d is set, it also aligns the bubble's
 * forward with the main camera's forward, using its parent's up direction.
 */
using UnityEngine;

public class SpeechBubbleController : MonoBehaviour {

    public bool is3d;
    public Transform target;
    private Camera cam;

    void Start() {
        cam = Camera.main;
    }
    
    void Update() {
        transform.position = target.position;
        if (is3d) {
            transform.rotation = Quaternion.LookRotation(cam.transform.forward, transform.parent.transform.up);
        }
    }

}
