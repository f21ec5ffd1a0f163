// Stand-in for Vuforia's trackables (image, cylinder and object targets): device tracking is not
// rebuilt; a target keeps its registered handlers, and the host or a test sends it found or lost.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Vuforia
{
    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : MonoBehaviour
    {
        public enum Status { NO_POSE, LIMITED, DETECTED, TRACKED, EXTENDED_TRACKED }

        List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();
        public string TrackableName { get; set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler handler)
        {
            if (!handlers.Contains(handler)) handlers.Add(handler);
        }

        /// <summary>Moves the target to a new status and tells each handler, if the status changed.</summary>
        public void SetStatus(Status next)
        {
            Status previous = CurrentStatus;
            if (previous == next) return;
            CurrentStatus = next;
            foreach (ITrackableEventHandler h in handlers.ToArray())
                if (!(h is Object o) || o) h.OnTrackableStateChanged(previous, next);
        }

        /// <summary>The camera finds (TRACKED) or loses (NO_POSE) every live target of that name;
        /// returns how many targets there were.</summary>
        public static int SetStatus(string trackableName, bool found) => SetStatus(trackableName, found ? Status.TRACKED : Status.NO_POSE);

        /// <summary>Moves every live target of that name to the status; returns how many targets there were.</summary>
        public static int SetStatus(string trackableName, Status status)
        {
            TrackableBehaviour[] targets = FindObjectsOfType<TrackableBehaviour>().Where(t => t.TrackableName == trackableName).ToArray();
            foreach (TrackableBehaviour t in targets) t.SetStatus(status);
            return targets.Length;
        }

        internal override void OnCloned()
        {
            handlers = new List<ITrackableEventHandler>();
            CurrentStatus = Status.NO_POSE;
        }
    }
}
