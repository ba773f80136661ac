/// <summary>
/// Строка таблицы характеристик: базовое значение и значения по уровням.
/// </summary>
[System.Serializable]
public class CharacteristicsCloudData
{
    public string name;
    public int baseValue;
    public int value1;
    public int value2;
    public int value3;
    public int value4;
    public int value5;
    public int value6;
    public int value7;
    public int value8;
    public int value9;
    public int value10;
}
