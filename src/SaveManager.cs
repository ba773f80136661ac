/*
 * Keeps the player's SaveCell and stores it as JSON in save.json under persistentDataPath. Awake
 * overlays an existing file onto the inspector values, and SaveData rewrites the whole file. The
 * weapon in hand has state 2 and bought weapons have state 1. Heroes are looked up by a normalized
 * name.
 */
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Сохранение игрока: SaveCell, поверх которого в Awake читается файл save.json, если он есть.
/// </summary>
public class SaveManager : MonoBehaviour
{
    public static SaveManager Instance { get; private set; }

    public SaveCell saveCell;

    private string SavePath { get { return Path.Combine(Application.persistentDataPath, "save.json"); } }

    private void Awake()
    {
        Instance = this;
        // FromJsonOverwrite fills only the fields present in the file, so any field missing from
        // it keeps its inspector value.
        if (File.Exists(SavePath))
            JsonUtility.FromJsonOverwrite(File.ReadAllText(SavePath), saveCell);
    }

    public void SaveData()
    {
        File.WriteAllText(SavePath, JsonUtility.ToJson(saveCell));
    }

    // Сохранённые слоты остаются; в новом сохранении оружие 0 в руках, остальные не куплены.
    public void SetWeapons(int count)
    {
        int saved = saveCell.Weapons == null ? 0 : saveCell.Weapons.Length;
        Array.Resize(ref saveCell.Weapons, count);
        // Example: with 2 saved slots, count 4 keeps slots 0–1 as they are and adds two unbought
        // slots. With nothing saved, slot 0 starts in hand.
        for (int i = saved; i < count; i++)
            saveCell.Weapons[i] = new WeaponData { state = i == 0 ? 2 : 0 };
    }

    public void SetCurrentWeapon(int id)
    {
        foreach (var weapon in saveCell.Weapons)
        {
            if (weapon.state == 2)
                weapon.state = 1;
        }
        saveCell.Weapons[id].state = 2;
    }

    // Герои по нормализованному имени: 0 не куплен, 1 куплен, 2 текущий.
    public int GetValueByName(string key)
    {
        int index = HeroIndex(key);
        if (index < 0)
            return 0;
        return index == saveCell.CURRENT_HERO ? 2 : saveCell.Heroes[index].isBought ? 1 : 0;
    }

    public void SetIntValueByName(string key, int value)
    {
        int index = HeroIndex(key);
        if (index < 0)
            return;
        if (value >= 1)
            saveCell.Heroes[index].isBought = true;
        if (value == 2)
            saveCell.CURRENT_HERO = index;
    }

    private int HeroIndex(string key)
    {
        // The name is trimmed, spaces and hyphens become underscores, and the result is
        // upper-cased, so " Fire-Mage " matches FIRE_MAGE. The result is -1 when no hero matches.
        return Array.FindIndex(saveCell.Heroes, hero => hero.heroName.Trim().Replace(" ", "_").Replace("-", "_").ToUpper() == key);
    }
}
