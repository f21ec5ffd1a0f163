using System;
using System.Collections.Generic;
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

	/// <summary>
	/// The record that matches, or a new one added to the list.
	/// </summary>
	public static T FindOrAdd<T>(this List<T> records, Predicate<T> match, Func<T> create) where T : class {
		T record = records.Find(match);
		if (record == null) {
			record = create();
			records.Add(record);
		}
		return record;
	}

	static string FilePath(ISettings settings) {
		return Path.Combine(Application.persistentDataPath, settings.fileName);
	}
}
