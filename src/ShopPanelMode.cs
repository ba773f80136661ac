/// <summary>
/// Где доступен магазин: в меню, в игре или везде.
/// </summary>
public enum ShopPanelMode
{
    Both,
    OnlyMenu,
    OnlyGame
}
