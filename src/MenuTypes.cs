/// <summary>
/// Three enums for menu screens, shop categories and target kinds; unset values default to
/// FirstScreen, CHARACTERISTICS and DESTROY respectively.
/// </summary>
public enum MenuState
{
    FirstScreen,
    Shop,
    Settings,
    Game,
    Pause,
    WinLose,
    Quest,
    Loading,
    Missions,
}

public enum ShopType
{
    CHARACTERISTICS,
    WEAPON,
    HEALTH_POTIONS,
    SKINS,
    HEROES,
    TOTEMS,
    CONSUMABLES,
    ANOTHER
}

public enum TargetType
{
    DESTROY,
    REACH,
    CAPTURE
}
