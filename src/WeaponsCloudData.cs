/// <summary>
/// Строка таблицы оружия.
/// </summary>
[System.Serializable]
public class WeaponsCloudData
{
    /// <summary>
    /// The class is Serializable with public fields, so JsonUtility and the inspector fill each
    /// field by its name.
    /// </summary>
    public string name;
    public int price;
    public float shopDamage;
    public float shopMobility;
    public bool isBought;
    public float firstAttack;
    public float secondAttack;
    public float thirdAttack;
    public float firstAttackEndurance;
    public float secondAttackEndurance;
    public float thirdAttackEndurance;
}
