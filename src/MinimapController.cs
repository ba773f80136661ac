using UnityEngine;

/// <summary>
/// Миникарта: высота меток и текущий босс.
/// </summary>
public class MinimapController : MonoBehaviour
{
    public static MinimapController Instance { get; private set; }

    public float MapHeight = 60f;
    public Transform bossTransform;

    private void Awake()
    {
        Instance = this;
    }

    public void SetBossTransform(Transform boss)
    {
        bossTransform = boss;
    }
}
