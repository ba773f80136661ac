using UnityEngine;
using System;

// Содержит всю сохраненную информацию игрока
[Serializable]
public class SaveCell : ScriptableObject {
	/// <summary>
	/// Unity serializes these public fields into the asset.
	/// </summary>
	public int MONEY; // count of gold

	// Герои
	public HeroesData[] Heroes;
	public int CURRENT_HERO;

	// Оружие
	public WeaponData[] Weapons;

	// Тотемы
	public TotemData[] Totems;

	// Скилы
	public ConsumableData[] Consumables;

}
