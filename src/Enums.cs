/*
 * Declares the shared named constants for scenes, tags, sorting layers, dataset groups, card
 * kinds, buildings, bonuses, heroes and status levels as plain enums with no explicit values. Each
 * member's number is its position counted from zero, so inserting or reordering members shifts
 * every later value, and renaming one changes its ToString text.
 */
using UnityEngine;

/// <summary>
/// None is 0, so a default-initialized Scenes value reads as None; counting down the list, Loading
/// is 1 and PercheSi is 43.
/// </summary>
public enum Scenes {
    None,
    Loading,
    Totem,
    World,
    IslandDetail,
    EnchantedWoods,
    CapitalIsland,
    Kootakka,
    Silvania,
    House,
    Album,
    Cards,
    MagicMirror,
    Gallery,
    GalleryDetail,
    MagicWord,
    Dentist,
    Pediatrician,
    Hospital,
    MagicDetector,
    Stories,
    Transformation,
    TransformationEdit,
    WhackGerms,
    BraveRunner,
    LillaBalloons,
    LunettaCourse,
    WataDojo,
    HealthyActivities,
    BrushingTeeth,
    ActivatorDoctor,
    ActivatorTutorial,
    ActivatorPoweringUp,
    CardsBattle,
    Omicron,
    IslaDorada,
    UltraJumper,
    ItzelTemple,
    WashingHandsDoctor,
    WashingHandsGerms,
    WashingHandsTutorial,
    Certificate,
    VaccineCenter,
    PercheSi
}

public enum Tags {
    SceneController,
    AssetsIndex,
    Tutorial,
    UI,
    BlackMask,
    Wallet,
    Player
}

public enum SortingLayers {
    Default,
    ForegroundFar,
    Foreground,
    ForegroundNear,
    Overlay,
    Ground,
    Closer
}

public enum VuforiaDatasets {
    None,
    ClearDatasets,
    Totems,
    Cards,
    Posters,
    Misc,
}

public enum NewCardCategory
{
    Hero,
    Power,
    Item,
    Companion,
    Potion,
    Germ,
    Doctor
}

public enum NewCardType
{
    Battle,
    Heal,
    PermanentBonus,
    OneTimeBonus,
    Attack,
    Barrier
}

public enum NewCardRequirement
{
    PayPotion,
    KeepInPlay,
    Discard,
    Roll
}

public enum BuildingType
{
    None,
    Dentist,
    BloodSampling,
    Hospital,
    Pediatrician,
    VaccineCenter
}

public enum Bonuses
{
    None,
    Welcome,
    Daily,
    Visit,
    Share,
    Rating,
    LevelUp
}

public enum Heroes
{
    None,
    Brave,
    Lilla,
    Lunetta,
    Wata,
    Ultra,
    Itzel,
    Owl,
    DocPotion,
    DocEnchantment
}

/// <summary>
/// Values rise in declaration order, from Cold = 0 up to Hot = 4 and then Answer = 5, so numeric
/// comparisons between statuses follow this order.
/// </summary>
public enum DetectorStatus
{
    Cold,
    Cool,
    Warm,
    Moderate,
    Hot,
    Answer
}

public enum ItzelTempleTargetType
{
    None,
    Keep,
    Once,
    Dark
}

/// <summary>
/// Hero, Power, Item and Companion have the same numbers, 0 to 3, as the first four members of
/// NewCardCategory.
/// </summary>
public enum CardType {
    Hero,
    Power,
    Item,
    Companion
}

public enum SelectionMenuType
{
    None,
    Stories,
    Games
}

public enum HealthyActivities
{
    BrushingTeeth,
    Activator,
    WashingHands
}
