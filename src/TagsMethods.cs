using UnityEngine;

// Extension methods to Tags enum
public static class TagsMethods {

	public static GameObject GetGameObject(this Tags tag) {
        // Returns the first active object with that tag; the enum names must match the tags in
        // Unity.
        return GameObject.FindGameObjectWithTag(tag.ToString());
	}

}
