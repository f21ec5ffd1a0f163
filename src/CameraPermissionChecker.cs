/*
 * Listens for Vuforia initialization results from Awake until OnDestroy. Any result other than
 * success calls the inherited ShowDialogDelayed.
 */
using Vuforia;

public class CameraPermissionChecker : PermissionsManager {
    void Awake () {
        VuforiaRuntime.Instance.RegisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
    }

    void OnDestroy () {
        VuforiaRuntime.Instance.UnregisterVuforiaInitErrorCallback(OnVuforiaInitializationError);
    }

    public void OnVuforiaInitializationError (VuforiaUnity.InitError initError) {
        if(initError != VuforiaUnity.InitError.INIT_SUCCESS) {
            ShowDialogDelayed();
        }
    }
}
