using UnityEngine;

/// <summary>
/// Счётчик убитых боссов.
/// </summary>
public class KillsCounter : MonoBehaviour
{
    public int bossKills;

    public void AddBossKill(GameObject boss)
    {
        bossKills++;
    }
}
