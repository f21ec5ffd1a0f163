/*
 * Per-scene visited records, loaded and saved by SettingsMethods as scenes.json.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SceneSettings : ISettings {
	public List<SceneData> scenes = new List<SceneData>();

	public string fileName { get; set; } = "scenes.json";

	/// <summary>
	/// Finds the record by name, or appends a new one with visited false.
	/// </summary>
	public SceneData GetSceneOrCreate(string sceneName) {
		return scenes.FindOrAdd(s => s.sceneName == sceneName, () => new SceneData { sceneName = sceneName });
	}
}
