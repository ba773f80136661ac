/// <summary>
/// Three prize kinds; an unset value defaults to GOLD, not NONE.
/// </summary>
public enum PrizeType
{
    GOLD,
    HEALTH_POTION,
    NONE
}
