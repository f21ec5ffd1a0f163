/// <summary>
/// The studio standing on a building slot, as the scenes use it.
/// </summary>
public class CustomStudioDescriptor {
	public BuildingType type;
	public string name;
	public string logo;
	public bool demo;
	public int customerId;
	public bool workInProgress;

	public CustomStudioDescriptor(BuildingSlotDataBackend data) {
		type = (BuildingType)data.buildingType;
		name = data.name;
		logo = data.logo;
		demo = data.demo;
		customerId = data.customerId;
		workInProgress = data.workInProgress;
	}
}
