/*
 * An asset of balance sheet names; each field keeps its default until the asset sets another.
 */
using UnityEngine;

/// <summary>
/// Имена таблиц баланса.
/// </summary>
public class SheetsList : ScriptableObject
{
    public string SkillsSheet = "skills";
    public string SkillsPricesSheet = "skills_prices";
    public string ConsumablesSheet = "consumables";
    public string TotemsSheet = "totems";
    public string WeaponsSheet = "weapons";
}
