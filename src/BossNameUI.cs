using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Имя босса над ним.
/// </summary>
public class BossNameUI : MonoBehaviour
{
    public Text BossNameText;
}
