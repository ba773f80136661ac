/// <summary>
/// Строка таблицы цен характеристик: цена каждого уровня.
/// </summary>
[System.Serializable]
public class CharacteristicsPricesCloudData
{
    public string name;
    public int price1;
    public int price2;
    public int price3;
    public int price4;
    public int price5;
    public int price6;
    public int price7;
    public int price8;
    public int price9;
    public int price10;
}
