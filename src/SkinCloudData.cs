/// <summary>
/// Скин: строка таблицы и запись в сохранении героя.
/// </summary>
[System.Serializable]
public class SkinCloudData
{
    public string name;
    public int price;
    public bool isBought;
}
