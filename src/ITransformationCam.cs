/*
 * Contract for a camera that follows screen orientation, switches cameras and captures photos.
 */
using UnityEngine;

public interface ITransformationCam
{
    void UpdateScreenOrientation(ScreenOrientation orientation);
    void SwitchCamera();
    void CapturePhoto();
}
