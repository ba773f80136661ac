using UnityEngine;

/// <summary>
/// Приз, выпадающий из бота с шансом chance; для золота значение от minValue до maxValue.
/// </summary>
[System.Serializable]
public class BotPrize
{
    public GameObject Prefab;
    public PrizeType type;
    public float chance;
    public int minValue;
    public int maxValue;
}
