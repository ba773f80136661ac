using System;
using UnityEngine;

/// <summary>
/// Serializable so arrays of these can be edited in the Inspector.
/// </summary>
[Serializable]
public struct WeaponPrefabs
{
    public string name;
    public UnityEngine.Sprite weaponSprite;
    public UnityEngine.GameObject shopPrefab;
}

/// <summary>
/// Значок предметов, доступных к покупке
/// </summary>
[System.Serializable]
public struct ConsumablesIcons
{
    public string name;
    public UnityEngine.Sprite sprite;
}

/// <summary>
/// Префаб предметов
/// </summary>
[System.Serializable]
public struct ModelPrefabs
{
    public string name;
    public UnityEngine.GameObject prefab;
}

/// <summary>
/// Пара оружия для правой и левой руки
/// </summary>
[System.Serializable]
public struct WeaponPair
{
    public vMeleeWeapon rightWeapon;
    public vMeleeWeapon leftWeapon;
}

/// <summary>
/// Набор материалов для рендереров
/// </summary>
[Serializable]
public struct Meshes
{
    public string name;
    /// <summary>
    /// Each entry pairs one renderer with the material meant for it.
    /// </summary>
    public ModelMaterial[] meshesArray;
}

[System.Serializable]
public struct ModelMaterial
{
    public UnityEngine.Renderer renderer;
    public UnityEngine.Material material;
}


/// <summary>
/// Массив материалов
/// </summary>
[Serializable]
public struct MaterialsArray
{
    /// <summary>
    /// Unity cannot serialize nested arrays, so an array of this struct takes the place of
    /// Material[][].
    /// </summary>
    public UnityEngine.Material[] materials;
}
