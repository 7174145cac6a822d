/// <summary>
/// Area a Logger message comes from; printed as its prefix.
/// </summary>
public enum LoggerLogType
{
    None,
    Achievement,
    Ads,
    ESport,
    Everyplay,
    GA,
    GamePlay,
    InventorySystem,
    Loading,
    LocalPushes,
    LootCollected,
    Parsing,
    Playfab,
    Pool,
    Settings,
    Snake,
    Tutorial,
    UI
}
