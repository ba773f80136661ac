using UnityEngine.UI;

/// <summary>
/// Строка дополнительного задания: текст и кнопка награды.
/// </summary>
[System.Serializable]
public class ExtraQuestUI
{
    public Text QuestText;
    public Button QuestButton;
}
