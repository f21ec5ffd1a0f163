using System;
using System.Collections.Generic;

/// <summary>
/// The top score of each mini-game, by scene name.
/// </summary>
[Serializable]
public class ScoreSettings : ISettings {
	public List<ScoreData> scores = new List<ScoreData>();

	public string fileName { get; set; } = "scores.json";

	public ScoreData GetScoreOrCreate(string sceneName) {
		return scores.FindOrAdd(s => s.sceneName == sceneName, () => new ScoreData { sceneName = sceneName });
	}
}
