/*
 * Keeps lists of the chests and bonuses registered with it and rolls chest prizes. AddObject
 * registers a chest and opens it at once. CreateChestPrize lays a gold band and a potion band end
 * to end on 0–1 and spawns the matching prefab at the chest's position and rotation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Сундуки и бонусы рядом с игроком; открывает сундуки и выбирает их приз.
/// </summary>
public class ChestsController : MonoBehaviour
{
    public static ChestsController Instance { get; private set; }

    [Header("Prize chances (the rest is empty):")]
    public float goldChance = 0.4f;
    public float potionChance = 0.3f;

    [Header("Prize prefabs:")]
    public Bonus goldPrefab;
    public Bonus potionPrefab;

    private List<Chest> chests = new List<Chest>();
    private List<Bonus> bonuses = new List<Bonus>();

    private void Awake()
    {
        Instance = this;
    }

    public void AddObject(Chest chest)
    {
        chests.Add(chest);
        chest.OpenChest();
    }

    public void RemoveObject(Chest chest)
    {
        chests.Remove(chest);
    }

    public void AddBonusObject(Bonus bonus)
    {
        bonuses.Add(bonus);
    }

    public void RemoveBonusObject(Bonus bonus)
    {
        bonuses.Remove(bonus);
    }

    // Приз сундука, или null, если выпал пустой.
    public Transform CreateChestPrize(Chest chest)
    {
        var intervals = new[] {
            new PrizesIntervals(PrizeType.GOLD, 0f, goldChance),
            new PrizesIntervals(PrizeType.HEALTH_POTION, goldChance, goldChance + potionChance)
        };
        // Example with the defaults 0.4 and 0.3: a roll of 0.25 gives gold, 0.55 gives a potion,
        // and 0.85 matches no band, so the method returns null.
        float roll = Random.Range(0f, 1f);
        foreach (var interval in intervals)
        {
            // Each band includes its minimum and excludes its maximum, so a roll exactly equal to
            // goldChance falls into the potion band.
            if (roll >= interval.minChance && roll < interval.maxChance)
            {
                Bonus bonus = Instantiate(interval.type == PrizeType.GOLD ? goldPrefab : potionPrefab,
                    chest.transform.position, chest.transform.rotation);
                bonus.chest = chest;
                return bonus.transform;
            }
        }
        return null;
    }
}
