/// <summary>
/// Extension helpers for HealthyActivities. Name gives the lowercased enum name used in resource
/// keys, SceneToLaunch maps three activities to scenes and any other to Scenes.None, and
/// IdsToEnable returns ids only for Activator and null otherwise.
/// </summary>
public static class HealthyActivitiesMethods {

	public static string Name(this HealthyActivities activity) {
		return activity.ToString().ToLowerInvariant();
	}

	public static Scenes SceneToLaunch(this HealthyActivities activity) {
		switch (activity) {
		case HealthyActivities.BrushingTeeth: 	return Scenes.BrushingTeeth;
		case HealthyActivities.Activator:   	return Scenes.ActivatorDoctor;
		case HealthyActivities.WashingHands: 	return Scenes.WashingHandsDoctor;
		}
		return Scenes.None;
	}

	public static int[] IdsToEnable(this HealthyActivities activity) {
		if (activity == HealthyActivities.Activator) {
			return new int[] { 252, 253, 113, 182, 53, 61 };
		}
		return null;
	}

}
