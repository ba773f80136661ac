/// <summary>
/// Задание: убить N монстров с именем name за награду Prize.
/// </summary>
[System.Serializable]
public class Quests
{
    public string name;
    public int N;
    public int kills;
    public bool isActive;
    public int Prize;

    public Quests(string name, int N)
    {
        this.name = name;
        this.N = N;
    }
}
