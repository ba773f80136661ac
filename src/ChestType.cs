/// <summary>
/// Вид сундука (Chest.type); ничто его не читает.
/// </summary>
public enum ChestType
{
    NORMAL
}
