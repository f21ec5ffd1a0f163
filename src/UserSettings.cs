using System;
using System.Collections.Generic;

/// <summary>
/// The children's profiles; a user's id is its place in the list.
/// </summary>
[Serializable]
public class UserSettings : ISettings {
	public List<UserData> users = new List<UserData>();
	public int loggedUser = -1;

	public string fileName { get; set; } = "users.json";

	public UserData GetUserOrCreate(int id) {
		return users.FindOrAdd(u => u.id == id, () => new UserData(id));
	}

	public int NextAvailableId() {
		return users.Count;
	}

	/// <summary>
	/// The id of a user with the same name and birth date, or -1.
	/// </summary>
	public int FindExisting(UserData other) {
		UserData user = users.Find(u => u.username == other.username && u.birthdate == other.birthdate);
		return user == null ? -1 : user.id;
	}
}
