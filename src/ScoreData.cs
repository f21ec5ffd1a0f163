/*
 * One mini-game's top score, keyed by scene name, kept in scores.json.
 */
using System;

[Serializable]
public class ScoreData {
	public string sceneName;
	public int score;
}
