using System;

[Serializable]
public class UserData {
	public int id;
	public string username;
	public long birthdate;

	public UserData() {
	}

	public UserData(int id) {
		this.id = id;
	}

	/// <summary>
	/// Takes the name and birth date, keeping this user's id.
	/// </summary>
	public void Copy(UserData other) {
		username = other.username;
		birthdate = other.birthdate;
	}
}
