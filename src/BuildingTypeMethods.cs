using System;
using UnityEngine;

public static class BuildingTypeMethods {

	public static Scenes GetScene(this BuildingType building) {
		switch (building) {
		case BuildingType.Dentist:
			return Scenes.Dentist;
		case BuildingType.Pediatrician:
			return Scenes.Pediatrician;
		case BuildingType.BloodSampling:
			// Blood sampling has no scene of its own: its building opens the hospital.
		case BuildingType.Hospital:
			return Scenes.Hospital;
		case BuildingType.VaccineCenter:
			return Scenes.VaccineCenter;
		default:
			// Any other building type has no scene of its own.
			return Scenes.None;
		}
	}

	public static string Name(this BuildingType building) {
		return building.ToString().ToLowerInvariant();
	}
}
