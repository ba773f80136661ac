/// <summary>
/// Two unit kinds; PERCENT is zero, so it is the default.
/// </summary>
public enum UnitType
{
    PERCENT,
    UNIT
}
