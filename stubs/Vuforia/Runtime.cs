// Stand-in for Vuforia's runtime and AR controller: there is no device camera, so Vuforia "starts"
// on the first frame after a script asks to hear about it (again in each newly loaded scene): the
// trackers start and the started callbacks run. Init errors are raised by the host or a test.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Vuforia
{
    public static class VuforiaUnity
    {
        public enum InitError { INIT_SUCCESS, INIT_ERROR, INIT_NO_CAMERA_ACCESS }
    }

    public class VuforiaRuntime
    {
        static VuforiaRuntime instance;
        readonly List<Action<VuforiaUnity.InitError>> errorCallbacks = new List<Action<VuforiaUnity.InitError>>();

        static VuforiaRuntime() { PlayerLoop.onReset += () => instance = null; }
        public static VuforiaRuntime Instance => instance ?? (instance = new VuforiaRuntime());

        public void RegisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) => errorCallbacks.Add(callback);
        public void UnregisterVuforiaInitErrorCallback(Action<VuforiaUnity.InitError> callback) => errorCallbacks.Remove(callback);

        /// <summary>Vuforia failed to start (e.g. no camera permission): every registered callback hears it.</summary>
        public void RaiseInitError(VuforiaUnity.InitError error)
        {
            foreach (var callback in errorCallbacks.ToArray()) callback(error);
        }
    }

    public class VuforiaARController
    {
        static VuforiaARController instance;
        readonly List<Action> startedCallbacks = new List<Action>();
        double startedInLevel = -1;

        static VuforiaARController()
        {
            PlayerLoop.onReset += () => instance = null;
            PlayerLoop.beforeUpdate += () => instance?.StartIfAsked();
        }
        public static VuforiaARController Instance => instance ?? (instance = new VuforiaARController());

        /// <summary>Whether Vuforia runs in the current scene.</summary>
        public bool HasStarted => startedInLevel == Time.levelStart;

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            startedCallbacks.Add(callback);
            if (HasStarted) callback();
        }

        void StartIfAsked()
        {
            startedCallbacks.RemoveAll(c => c.Target is UnityEngine.Object o && !o);
            if (HasStarted || startedCallbacks.Count == 0) return;
            startedInLevel = Time.levelStart;
            TrackerManager.Instance.GetTracker<ObjectTracker>().Start();
            TrackerManager.Instance.GetTracker<TextTracker>().Start();
            foreach (Action callback in startedCallbacks.ToArray()) callback();
        }
    }
}
