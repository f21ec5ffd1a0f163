/*
 * Implements the camera interface with methods that do nothing, so no orientation handling, camera
 * switching or photo capture happens.
 */
using UnityEngine;

// Dummy implementation for TransformationNatCam
public class TransformationNatCam : ITransformationCam {
    public void UpdateScreenOrientation(ScreenOrientation orientation) {
    }

    public void SwitchCamera() {
    }

    public void CapturePhoto() {
    }
}
