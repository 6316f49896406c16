/*
 * Enumerations that config records use to choose kinds, modes and targets; a few give two names to
 * one value, so either name reads the same.
 */
namespace com.torvinex.pangolin.config
{
    // The enums of the config records. The first member of each is 0, the value a record leaves
    // out when writing its default.

    public enum UpgradeType { None, Armor, Buff, MainWeapon1, SideWeapon1 }

    /// <summary>
    /// Members without an explicit value are numbered by position, so BossesKilled is 1 and
    /// VehiclesCollided is 14; inserting a member renumbers every member after it.
    /// </summary>
    public enum StatType
    {
        None, BossesKilled, DistanceToTransformation, DroneUses, DronesUnlocked, HighScore, LeagueBossesKilled, Level,
        PickupsCollected, PremiumCurrencyEarned, ShotsHit, SoftCurrency1Earned, Transformations, TransformationsUnlocked,
        VehiclesCollided
    }

    public enum StatScopeType { Global, Race, Transformation }

    public enum ResourceType { NA, Level, PremiumCurrency, SoftCurrency1, Xp, XpBoost, CashBoost }

    public enum MissionTagType { NA, InTransformation }

    /// <summary>Timed and Time are two names of the same lifetime.</summary>
    public enum BuffLifetimeType { Time, Timed = Time, SingleUse, Permanent }

    public enum LiverySlot { None }

    public enum DifficultyType { Scaling }

    public enum PurchaseRecordType { ShopItemId, IAPChestId }

    public enum WordSanitizationMode { Anywhere, StartOfWordOnly, EndOfWordOnly, WholeWordOnly }

    public enum WeaponType { Projectile }

    public enum VideoEventType { None, AfterFirstRace, OnMainMenu, OnRaceResults, Interstitial }

    /// <summary>Random is the older name of Physics.</summary>
    public enum VerticalPickupMotionType { Physics, Random = Physics, Relative, Fixed }

    /// <summary>
    /// As with the vertical kind, Random is set to Physics so both are 0, and numbering goes on
    /// from there: Curve is 1 and Fixed is 2.
    /// </summary>
    public enum HorizontalPickupMotionType { Physics, Random = Physics, Curve, Fixed }

    public enum UpgradeCategoryType { NA, Vehicles, Drones, Pickups }

    public enum UiConfigScreenOrientation { }

    public enum UIStates { None, Undefined, BasicDialog, Missions, Drones, Shop }

    /// <summary>
    /// Fixed is 0, so a record leaving its target kind at the default gets Fixed.
    /// </summary>
    public enum TargetType { Fixed, Input, Random, HomingNearest, HomingFurthest, HomingRandom }

    public enum MissionCategoryType { Legacy }

    public enum LocalNotificationType { Unknown }

    public enum LaunchType { Fixed }

    public enum HealthType { Scaling, AbsolutePower, DPSMultiplier }

    public enum HandlingType { Fixed }

    public enum HandlingDirection { Horizontal }

    public enum EventPrefabOverrideType { None }

    public enum EventMissionType { Sequence }

    /// <summary>
    /// EqualTo is 0, so a comparison left at its default tests for equality.
    /// </summary>
    public enum EqualityType { EqualTo, NotEqual, LessThan, LessThanOrEqual, GreaterThan, GreaterThanOrEqual }

    public enum DronePlacementType { Linear }

    public enum ChestType { All, Gacha_Any, Gacha_Box }

    public enum AISpawnMode { StandardLanes }
}
