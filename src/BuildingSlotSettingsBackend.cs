using System;
using System.Collections.Generic;

[Serializable]
public class BuildingSlotSettingsBackend : ISettings {
	public List<BuildingSlotDataBackend> buildingSlots = new List<BuildingSlotDataBackend>();

	public string fileName { get; set; } = "buildingslots.json";

	public BuildingSlotDataBackend GetBuildingSlotOrCreate(int slotId) {
		BuildingSlotDataBackend slot = buildingSlots.Find(s => s.slotId == slotId);
		if (slot == null) {
			slot = new BuildingSlotDataBackend { slotId = slotId };
			buildingSlots.Add(slot);
		}
		return slot;
	}
}
