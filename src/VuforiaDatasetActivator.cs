using System.Collections.Generic;
using UnityEngine;
using Vuforia;

/// <summary>
/// Makes the Vuforia dataset a scene needs the only active one. Datasets are loaded once, under the
/// lower-case enum name (e.g. "totems"), and stay loaded in the object tracker.
/// </summary>
public class VuforiaDatasetActivator : MonoBehaviour {

	public void LoadAndActivate(VuforiaDatasets datasets) {
		// None keeps whatever is active now.
		if (datasets == VuforiaDatasets.None) {
			return;
		}

		ObjectTracker tracker = TrackerManager.Instance.GetTracker<ObjectTracker>();
		// Datasets are swapped with the tracker stopped.
		bool wasActive = tracker.IsActive;
		if (wasActive) {
			tracker.Stop();
		}

		foreach (DataSet active in new List<DataSet>(tracker.GetActiveDataSets())) {
			tracker.DeactivateDataSet(active);
		}

		if (datasets != VuforiaDatasets.ClearDatasets) {
			DataSet dataSet = LoadIfNeeded(tracker, datasets.Name());
			if (dataSet == null || !tracker.ActivateDataSet(dataSet)) {
				Debug.LogError("Vuforia dataset " + datasets.Name() + " could not be activated");
			}
		}

		if (wasActive) {
			tracker.Start();
		}
	}

	private DataSet LoadIfNeeded(ObjectTracker tracker, string name) {
		foreach (DataSet dataSet in tracker.GetDataSets()) {
			if (dataSet.Name == name) {
				return dataSet;
			}
		}

		DataSet created = tracker.CreateDataSet();
		if (!created.Load(name)) {
			return null;
		}
		return created;
	}
}
