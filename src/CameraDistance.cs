/*
 * Each frame, moves this object in front of the main camera to the distance at which its width
 * fills the view. The height is width divided by aspect, and the distance is half the height
 * divided by tan(fov / 2).
 */
using UnityEngine;

public class CameraDistance : MonoBehaviour {

	private Camera cam;

	void Start () {
		cam = Camera.main;
	}
	
	void Update () {
		float width = GetComponent<Renderer>().bounds.size.x;
		float height = width / cam.aspect;
		float angle = cam.fieldOfView * Mathf.Deg2Rad;
		if (angle < 0) {
			angle *= -1;
			// A negative field of view is made positive, and the object is flipped 180° around Z.
			transform.localEulerAngles = new Vector3(0f, 0f, 180f);
		}
		float distance = height / 2.0f / Mathf.Tan(angle / 2.0f);
		transform.position = cam.transform.position + new Vector3(0f, 0f, distance);
	}
}
