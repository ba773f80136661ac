// Stand-in for the maker's SDK (LANRIDOR / GBNHZ): cloud sheets read from data/sheets/*.csv,
// remote config from the sheet remote_config, ads and analytics that only log, localization.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;

namespace LANRIDOR
{
    // Reads data/sheets/<sheet>.csv: a header row of field names, then one row per item.
    public static class SheetReader
    {
        public static T[] Read<T>(string sheet) where T : new()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "data", "sheets", sheet + ".csv");
            if (!File.Exists(path))
                return null;

            string[] lines = File.ReadAllLines(path);
            string[] header = lines[0].Split(',');
            var rows = new List<T>();
            for (int i = 1; i < lines.Length; i++)
            {
                if (lines[i].Trim().Length == 0)
                    continue;
                string[] cells = lines[i].Split(',');
                T row = new T();
                for (int c = 0; c < header.Length && c < cells.Length; c++)
                {
                    FieldInfo field = typeof(T).GetField(header[c].Trim(), BindingFlags.Public | BindingFlags.Instance);
                    string cell = cells[c].Trim();
                    // Unknown columns and empty cells leave the field as it is.
                    if (field == null || cell.Length == 0)
                        continue;
                    field.SetValue(row, field.FieldType.IsEnum
                        ? Enum.Parse(field.FieldType, cell, true)
                        : Convert.ChangeType(cell, field.FieldType, CultureInfo.InvariantCulture));
                }
                rows.Add(row);
            }
            return rows.ToArray();
        }
    }
}

public static class LANRIDORCloud
{
    // The id names the cloud table; here every sheet comes from data/sheets/.
    public static T[] ReadSheet<T>(string id, string sheet) where T : new()
    {
        return LANRIDOR.SheetReader.Read<T>(sheet);
    }
}

public static class GBNHZinit
{
    public static string CloudBalanceId = "local";

    private class RemoteConfigRow
    {
        public string key;
        public float value;
    }

    // A remote-config number from the sheet remote_config (key,value); 0 when absent.
    // The flag of the SDK's call has no meaning here.
    public static float GetDelay(string key, bool flag)
    {
        RemoteConfigRow[] rows = LANRIDOR.SheetReader.Read<RemoteConfigRow>("remote_config");
        if (rows != null)
        {
            foreach (RemoteConfigRow row in rows)
            {
                if (row.key == key)
                    return row.value;
            }
        }
        return 0f;
    }
}

// Ads: logs each call and keeps the interval-ad state; no ad is ever shown.
public class GBNHZshow : MonoBehaviour
{
    public static GBNHZshow Instance { get; private set; }

    public bool gameScene;
    public bool running;
    public bool paused;
    public float holdUntil;
    public float interval = 60f;
    private float lastAd;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        if (running && !paused && gameScene && Time.time >= holdUntil && Time.time - lastAd >= interval)
        {
            lastAd = Time.time;
            Debug.Log("[ads] interval ad due (not shown)");
        }
    }

    public void SetGameSceneFlag(bool value)
    {
        gameScene = value;
        Debug.Log("[ads] SetGameSceneFlag(" + value + ")");
    }

    public void StartIntervalAd()
    {
        running = true;
        paused = false;
        lastAd = Time.time;
        Debug.Log("[ads] StartIntervalAd");
    }

    public void PauseIntervalAd()
    {
        paused = true;
        Debug.Log("[ads] PauseIntervalAd");
    }

    public void HoldIntervalAdsForSeconds(float seconds)
    {
        holdUntil = Time.time + seconds;
        Debug.Log("[ads] HoldIntervalAdsForSeconds(" + seconds.ToString(CultureInfo.InvariantCulture) + ")");
    }

    public void Show(string placement)
    {
        Debug.Log("[ads] Show(" + placement + ") (not shown)");
    }
}

// Analytics: logs each event, sends nothing.
public class LANRIDORFlurry : MonoBehaviour
{
    public static LANRIDORFlurry Instance { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    public void pSetEventStr(string eventName)
    {
        Debug.Log("[analytics] " + eventName);
    }

    public void pSetEventKeyVal(string eventName, string value)
    {
        Debug.Log("[analytics] " + eventName + ": " + value);
    }

    public void pSetEventNameKeyVal(string eventName, string key, string value)
    {
        Debug.Log("[analytics] " + eventName + ": " + key + " = " + value);
    }
}

public enum Languages
{
    EN,
    ZH,
    RU
}

public class GBNLocalization : MonoBehaviour
{
    public static GBNLocalization Instance { get; private set; }

    public Languages language;

    private void Awake()
    {
        Instance = this;
        language = (Languages)PlayerPrefs.GetInt("language", (int)Languages.EN);
    }

    public void ChangeLanguage(Languages newLanguage)
    {
        language = newLanguage;
        PlayerPrefs.SetInt("language", (int)newLanguage);
        Debug.Log("[localization] language " + newLanguage);
    }
}

// Marks a Text whose key the SDK would translate; the stand-in translates nothing.
public class LANRIDORTextLocalizator : MonoBehaviour
{
    public string key;
}
