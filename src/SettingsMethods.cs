using System.IO;
using UnityEngine;

/// <summary>
/// Settings are kept as JSON files named by their fileName in the persistent data folder.
/// </summary>
public static class SettingsMethods {

	public static void Save(this ISettings settings) {
		File.WriteAllText(FilePath(settings), JsonUtility.ToJson(settings, true));
	}

	public static T Load<T>() where T : ISettings, new() {
		T settings = new T();
		string path = FilePath(settings);
		if (File.Exists(path)) {
			JsonUtility.FromJsonOverwrite(File.ReadAllText(path), settings);
		}
		return settings;
	}

	static string FilePath(ISettings settings) {
		return Path.Combine(Application.persistentDataPath, settings.fileName);
	}
}
