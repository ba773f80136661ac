/// <summary>
/// Характеристика в магазине: значения и цены по уровням, текущий уровень.
/// </summary>
[System.Serializable]
public class Characteristics
{
    public string name;
    public int baseValue;
    public int[] values;
    public int[] prices;
    public int level;
}
