/*
 * Serializable save record holding one stat's name, level and skin string.
 */
using LANRIDOR;
using UnityEngine;

[System.Serializable]
public class CharacteristicData
{
    public string name;
    public int    level;
    public string skin;
}
