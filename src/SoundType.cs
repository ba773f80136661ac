/// <summary>
/// Звуки игры.
/// </summary>
public enum SoundType
{
    MONEY,
    CHEST,
    CLICK
}
