using System;
using System.Collections.Generic;

/// <summary>
/// The magic detector's catches: the collection key of every model caught, once each.
/// </summary>
[Serializable]
public class DetectorSettings : ISettings {
	public List<string> catches = new List<string>();

	public string fileName { get; set; } = "detector.json";
}
