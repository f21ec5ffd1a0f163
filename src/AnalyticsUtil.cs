using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// No analytics service here: each event and its properties go to the log.
/// </summary>
public static class AnalyticsUtil {

	public static void Track(string eventName, Dictionary<string, object> properties = null) {
		string text = "analytics: " + eventName;
		if (properties != null) {
			text += " {" + string.Join(", ", properties.Select(p => p.Key + ": " + p.Value)) + "}";
		}
		Debug.Log(text);
	}
}
