/// <summary>
/// Five chest states; an unset value defaults to CLOSE, which is zero.
/// </summary>
public enum ChestState
{
    CLOSE,
    OPENS,
    FULL,
    EMPTY,
    DOWN
}
