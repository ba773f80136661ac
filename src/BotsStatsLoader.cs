/*
 * Reads the balance sheets once, in Awake, through LANRIDORCloud.ReadSheet and keeps the rows in
 * public fields: spawn settings, mob stats and boss stats. Instance points to the last loader that
 * woke.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Загружает из таблиц параметры спавна и статы мобов и боссов (по уровню = убитым боссам).
/// </summary>
public class BotsStatsLoader : MonoBehaviour
{
    public static BotsStatsLoader Instance { get; private set; }

    [Header("Sheets:")]
    public string spawnStatsSheet = "add_stats";
    public string mobsSheet = "mobs";
    public string bossesSheet = "bosses";

    [Header("Stats:")]
    public AddStatsCloudData spawnStats = new AddStatsCloudData();
    public List<MobCloudData> mobsStats;
    public List<BossCloudData> bossesStats;

    private void Awake()
    {
        Instance = this;
        var spawn = Read<AddStatsCloudData>(spawnStatsSheet);
        // Only the first row of the spawn sheet is used; an empty sheet keeps the default
        // AddStatsCloudData.
        if (spawn.Count > 0)
            spawnStats = spawn[0];
        mobsStats = Read<MobCloudData>(mobsSheet);
        bossesStats = Read<BossCloudData>(bossesSheet);
    }

    private static List<T> Read<T>(string sheet) where T : new()
    {
        var rows = LANRIDORCloud.ReadSheet<T>(GBNHZinit.CloudBalanceId, sheet);
        // A null result becomes an empty list, so Read never returns null.
        return rows != null ? new List<T>(rows) : new List<T>();
    }
}
