/*
 * Saved as buildingslots.json. GetBuildingSlotOrCreate passes FindOrAdd a match on slotId and a
 * factory that builds an empty slot record.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class BuildingSlotSettingsBackend : ISettings {
	public List<BuildingSlotDataBackend> buildingSlots = new List<BuildingSlotDataBackend>();

	public string fileName { get; set; } = "buildingslots.json";

	public BuildingSlotDataBackend GetBuildingSlotOrCreate(int slotId) {
		return buildingSlots.FindOrAdd(s => s.slotId == slotId, () => new BuildingSlotDataBackend { slotId = slotId });
	}
}
