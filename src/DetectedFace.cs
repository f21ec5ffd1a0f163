/*
 * One face detection sample: position, eye points, expression and head angles, size and a
 * timestamp. A zero eye vector means that eye was not found. The eye helpers then fall back to the
 * other eye, and Recover copies missing eyes from an earlier sample no more than 200 timestamp
 * units older.
 */
using UnityEngine;

public class DetectedFace {
	public Vector2 position;

	public Vector2 leftEye;
	public Vector2 rightEye;

	public float happiness;
	public float roll;
	public float yaw;

	public Vector2 size;

	public long timestamp;

	public Vector2 EyesCenter() {
		if (leftEye == Vector2.zero) {
			return rightEye;
		} else if (rightEye == Vector2.zero) {
			return leftEye;
		}

		return Util.Average(leftEye, rightEye);
	}

	public float EyesDistance() {
		if (leftEye == Vector2.zero || rightEye == Vector2.zero) {
			// -1 marks a missing eye, since a real distance is never negative.
			return -1;
		}

		return Vector2.Distance(leftEye, rightEye);
	}

	public bool Valid() {
		return leftEye != Vector2.zero && rightEye != Vector2.zero;
	}
		
	public bool isSmiling() {
		// Counts as smiling only when happiness is strictly above 0.7.
		return happiness > 0.7;
	}

	public bool Recover(DetectedFace last) {
		if (Valid()) {
			return true;
		}

		// too much time
		var delta = timestamp - last.timestamp;
		if (delta > 200) {
			return false;
		}

		// recover eyes
		if (leftEye == Vector2.zero) {
			leftEye = last.leftEye;
		}
		if (rightEye == Vector2.zero) {
			rightEye = last.rightEye;
		}

		return Valid();
	}
}
