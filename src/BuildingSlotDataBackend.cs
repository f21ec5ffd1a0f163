using System;

/// <summary>
/// What stands on one building slot; buildingType 0 and customerId -1 mean nothing.
/// </summary>
[Serializable]
public class BuildingSlotDataBackend {
	public int slotId;
	public int buildingType;
	public string name;
	public string logo;
	public bool demo;
	public int customerId = -1;
	public bool workInProgress;

	public bool Occupied() {
		return buildingType > 0;
	}
}
