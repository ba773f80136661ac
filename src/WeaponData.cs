/// <summary>
/// Оружие в сохранении. state: 0 не куплено, 1 куплено, 2 в руках.
/// </summary>
[System.Serializable]
public class WeaponData
{
    public string name;
    public int state;
}
