/*
 * Serializable record holding a single name string, empty by default.
 */
using UnityEngine;

[System.Serializable]
public class BossNamesCloudData {
    public string name = string.Empty;
}
