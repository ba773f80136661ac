using UnityEngine;

/// <summary>
/// Эффект бонуса: частицы на time секунд (0 и меньше: без остановки).
/// </summary>
[System.Serializable]
public class BonusEffect
{
    public PrizeType type;
    public ParticleSystem particle;
    public float time;
}
