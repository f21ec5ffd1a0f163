using System;
using System.Collections.Generic;

[Serializable]
public class SceneSettings : ISettings {
	public List<SceneData> scenes = new List<SceneData>();

	public string fileName { get; set; } = "scenes.json";

	public SceneData GetSceneOrCreate(string sceneName) {
		SceneData data = scenes.Find(s => s.sceneName == sceneName);
		if (data == null) {
			data = new SceneData { sceneName = sceneName };
			scenes.Add(data);
		}
		return data;
	}
}
