/*
 * A scene's name with a visited flag, serialisable for JSON storage.
 */
using System;

[Serializable]
public class SceneData {
	public string sceneName;
	public bool visited;
}
