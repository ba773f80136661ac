/*
 * Serializable holder for one consumable's name, amount, ability, units, percents and max.
 */
using LANRIDOR;
using UnityEngine;

[System.Serializable]
public class ConsumableData
{
    public string name;
    public int amount;
    public string ability;
    public float units;
    public float percents;
    public int max;
}
