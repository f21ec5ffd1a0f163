/// <summary>
/// Every saved settings file, loaded when the game starts; a missing file gives fresh settings.
/// </summary>
public class Persistence {
	public SceneSettings sceneSettings = SettingsMethods.Load<SceneSettings>();
	public DailyBonusSettings dailyBonusSettings = SettingsMethods.Load<DailyBonusSettings>();
	public UserSettings userSettings = SettingsMethods.Load<UserSettings>();
	public HeroStatSettings heroStatSettings = SettingsMethods.Load<HeroStatSettings>();

	// World
	public BuildingSlotSettingsBackend buildingSlotSettings = SettingsMethods.Load<BuildingSlotSettingsBackend>();

	// Cards
	public CardSettings cardSettings = SettingsMethods.Load<CardSettings>();

	// Detector
	public DetectorSettings detectorSettings = SettingsMethods.Load<DetectorSettings>();
	public UpgradeSettings upgradeSettings = SettingsMethods.Load<UpgradeSettings>();

	// Mini-games
	public ScoreSettings scoreSettings = SettingsMethods.Load<ScoreSettings>();
}
