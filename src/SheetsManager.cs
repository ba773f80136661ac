using UnityEngine;

/// <summary>
/// Держит список таблиц баланса для магазинов.
/// </summary>
public class SheetsManager : MonoBehaviour
{
    public static SheetsManager Instance { get; private set; }

    public SheetsList sheetsList;

    private void Awake()
    {
        Instance = this;
    }
}
