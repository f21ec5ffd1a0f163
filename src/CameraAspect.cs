/*
 * Once at start, multiplies the orthographic size by the target aspect divided by the camera's
 * aspect, inverting the camera's aspect when it is below 1. For a 4:3 target on 16:9, 1.333 /
 * 1.778 gives a factor of 0.75.
 */
using UnityEngine;

public class CameraAspect : MonoBehaviour {
	public float targetWidth = 4f;
	public float targetHeight = 3f;
	
	void Start () {
		float targetAspect = targetWidth/targetHeight;
		Camera cam = GetComponent<Camera>();
		float camAspect = cam.aspect >= 1 ? cam.aspect : 1f / cam.aspect;
		cam.orthographicSize *= targetAspect / camAspect;
	}
}
