/*
 * Keeps the player's bonus counts in memory and plays particle effects when a bonus is used or
 * picked up. It copies the health potion count into the saved consumables and into the
 * SetHealthPotion callback. Awake sets the starting health potion count from the first saved
 * consumable whose ability contains HEALTH, or to 0 when no save manager exists, and indexes both
 * effect lists by prize type. Most changes to the potion count notify SetHealthPotion and then
 * rewrite the save through SaveData. UseHealthPotion is the entry point for drinking a potion;
 * UseBonus heals the player and then plays the effect through UseEffect.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusCounter : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened BonusCounter and is null before any
    /// Awake has run.
    /// </summary>
    public static BonusCounter Instance { get; private set; }

    public GameIntreface Interface;
    /// <summary>
    /// Receives the current health potion count whenever it changes. Awake adds the interface's
    /// handler, and other handlers can be added with +=.
    /// </summary>
    public Action<int> SetHealthPotion;
    public List<BonusEffect> BonusEffectList;
    public List<BonusEffect> AddsEffectList;

    private Dictionary<string, int> bonusesByNameDictionary = new Dictionary<string, int>();
    /// <summary>
    /// In-memory counts per prize type. Awake only ever inserts HEALTH_POTION, so the methods below
    /// that use the indexer need an entry to already exist for the type they are given.
    /// </summary>
    private Dictionary<PrizeType, int> bonusesDictionary = new Dictionary<PrizeType, int>();
    /// <summary>
    /// Effects played on the player when a bonus is used, keyed by type from BonusEffectList.
    /// </summary>
    private Dictionary<PrizeType, BonusEffect> effectsDictionary = new Dictionary<PrizeType, BonusEffect>();
    /// <summary>
    /// Effects played at a world position when a bonus is picked up, keyed by type from
    /// AddsEffectList.
    /// </summary>
    private Dictionary<PrizeType, BonusEffect> takeBonusDictionary = new Dictionary<PrizeType, BonusEffect>();
    /// <summary>
    /// Offset of the use effect once it is parented to the player: half a unit above the player's
    /// origin.
    /// </summary>
    private Vector3 shiftVector = Vector3.up * 0.5f;
    private Transform selfTransform;

    private void Awake()
    {
        Instance = this;

        if (Interface != null)
        {
            // Subscribed before the loop below, so the saved count reaches the interface as soon
            // as it is read.
            SetHealthPotion += Interface.SetHealthPotion;
        }

        selfTransform = transform;

        foreach (PrizeType type in Enum.GetValues(typeof(PrizeType)))
        {
            // Only the health potion gets a starting count; other prize types get no entry here.
            if (type == PrizeType.HEALTH_POTION)
            {
                // With a save, the count comes from the first consumable whose ability contains
                // HEALTH. If no consumable matches, no entry is added, and Start reports 0
                // instead.
                if (SaveManager.Instance && SaveManager.Instance.saveCell != null)
                {

                    for (int i = 0; i < SaveManager.Instance.saveCell.Consumables.Length; i++)
                    {
                        var consumables = SaveManager.Instance.saveCell.Consumables[i];
                        if (consumables.ability.Contains("HEALTH") && !bonusesDictionary.ContainsKey(type))
                        {
                            bonusesDictionary.Add(type, consumables.amount);
                            if (SetHealthPotion != null)
                                SetHealthPotion(consumables.amount);
                            break;
                        }
                    }
                }
                else
                {
                    // Without a save manager or save cell, the count starts at zero.
                    bonusesDictionary.Add(type, 0);
                }
            }
        }

        foreach (var effect in BonusEffectList)
        {
            // Dictionary.Add throws on a duplicate key, so each PrizeType may appear only once per
            // list. Particles are stopped so that effects stay idle until they are triggered.
            effectsDictionary.Add(effect.type, effect);
            if (effect.particle != null)
                effect.particle.Stop(true);
        }

        foreach (var effect in AddsEffectList)
        {
            takeBonusDictionary.Add(effect.type, effect);
            if (effect.particle != null)
                effect.particle.Stop(true);
        }
    }

    private void Start()
    {
        // Start runs after every Awake. When Awake found no HEALTH consumable, this shows 0 in the
        // interface, but the dictionary still has no entry.
        if (!bonusesDictionary.ContainsKey(PrizeType.HEALTH_POTION) && SetHealthPotion != null)
        {
            SetHealthPotion(0);
        }
    }

    public void AddBonus(PrizeType type)
    {
        // The in-memory count goes up even when the saved amount below is already at its cap.
        bonusesDictionary[type]++;

        if (type == PrizeType.HEALTH_POTION)
        {
            if (SetHealthPotion != null)
                SetHealthPotion(bonusesDictionary[type]);
            if (SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                for (int i = 0; i < SaveManager.Instance.saveCell.Consumables.Length; i++)
                {
                    var consumables = SaveManager.Instance.saveCell.Consumables[i];
                    if (consumables.ability.Contains("HEALTH"))
                    {
                        // A max of zero or less means there is no cap. For example, amount 3 with
                        // max 5 becomes 4, while amount 5 with max 5 stays at 5.
                        if (consumables.amount < consumables.max || consumables.max <= 0)
                        {
                            consumables.amount++;
                        }
                        break;
                    }
                }
                SaveManager.Instance.SaveData();
            }
        }
    }

    public void SetBonus(PrizeType type, int amount)
    {
        // Only memory and the callback change; the save is left as it is.
        bonusesDictionary[type] = amount;

        if (type == PrizeType.HEALTH_POTION)
        {
            if (SetHealthPotion != null)
                SetHealthPotion(bonusesDictionary[type]);
        }
    }

    /// <summary>
    /// Works on the save alone. It matches a consumable by its upper-cased name, raises its amount
    /// under the same cap rule, and notifies the potion callback when the name contains both HEALTH
    /// and POTION. The in-memory dictionary is not touched, and SaveData runs even when no name
    /// matches.
    /// </summary>
    public void AddBonus(string bonusName)
    {
        var helper = bonusName.ToUpper();
            if (SaveManager.Instance && SaveManager.Instance.saveCell)
            {
                for (int i = 0; i < SaveManager.Instance.saveCell.Consumables.Length; i++)
                {
                    var consumables = SaveManager.Instance.saveCell.Consumables[i];
                    if (consumables.name.Equals(helper))
                    {
                        if (consumables.amount < consumables.max || consumables.max <= 0)
                        {
                            consumables.amount++;
                            if (helper.Contains("HEALTH") && helper.Contains("POTION") && SetHealthPotion != null)
                            {
                                SetHealthPotion(consumables.amount);
                            }
                        }
                        break;
                    }
                }
                SaveManager.Instance.SaveData();
            }
    }

    public void SetBonusToZero(PrizeType type)
    {
        // Memory, the callback and the first saved HEALTH consumable are all set to zero.
        bonusesDictionary[type] = 0;

        if (type == PrizeType.HEALTH_POTION)
        {
            if (SetHealthPotion != null)
                SetHealthPotion(bonusesDictionary[type]);
            if (SaveManager.Instance != null && SaveManager.Instance.saveCell != null)
            {

                for (int i = 0; i < SaveManager.Instance.saveCell.Consumables.Length; i++)
                {
                    var consumables = SaveManager.Instance.saveCell.Consumables[i];
                    if (consumables.ability.Contains("HEALTH"))
                    {
                        consumables.amount = 0;
                        break;
                    }
                }
                SaveManager.Instance.SaveData();
            }
        }
    }

    private int UseBonus(PrizeType type)
    {
        // Returns 0 when the count is empty. For any other type, or when the player health check
        // fails, nothing is consumed and the unchanged count is returned.
        if (bonusesDictionary[type] > 0)
        {
            if (type == PrizeType.HEALTH_POTION && PlayerController.Instance && PlayerController.Instance.CheckPlayerHealthLevel())
            {
                bonusesDictionary[type]--;
                if (SetHealthPotion != null)
                    SetHealthPotion(bonusesDictionary[type]);
                if (SaveManager.Instance != null && SaveManager.Instance.saveCell != null)
                {

                    for (int i = 0; i < SaveManager.Instance.saveCell.Consumables.Length; i++)
                    {
                        var consumables = SaveManager.Instance.saveCell.Consumables[i];
                        if (consumables.ability.Contains("HEALTH"))
                        {
                            consumables.amount--;
                            // Flat units take precedence. Otherwise percents are scaled to a
                            // fraction, so 25 becomes 0.25.
                            if (consumables.units > 0)
                            {
                                PlayerController.Instance.AddHealthInUnits(consumables.units);
                            }
                            else if (consumables.percents > 0)
                            {
                                PlayerController.Instance.AddHealthPercentage(consumables.percents*0.01f);
                            }
                            break;
                        }
                    }
                    SaveManager.Instance.SaveData();
                }
                if (LANRIDORFlurry.Instance)
                    LANRIDORFlurry.Instance.pSetEventKeyVal("Use booster", "HealthPotion");

                // The effect plays only after a potion has actually been consumed.
                UseEffect(type);
            }
            return bonusesDictionary[type];
        }

        return 0;
    }

    private void UseEffect(PrizeType type)
    {
        if (!effectsDictionary.ContainsKey(type))
            return;

        // The particle is parented to the current player so that it moves with them, placed at
        // shiftVector.
        if (effectsDictionary[type].particle != null && Invector.vGameController.instance.currentController)
        {
            effectsDictionary[type].particle.transform.SetParent(Invector.vGameController.instance.currentController.transform);
            effectsDictionary[type].particle.transform.localPosition = shiftVector;
            effectsDictionary[type].particle.gameObject.SetActive(true);
            effectsDictionary[type].particle.Play(true);

            // With a time of 0 or less, the particle keeps playing and stays parented to the
            // player.
            if (effectsDictionary[type].time > 0)
            {
                StartCoroutine(StopParticle(effectsDictionary[type].particle, effectsDictionary[type].time));
            }
        }
    }

    public void UseAddBonusEffect(PrizeType type, Vector3 pos)
    {
        if (!takeBonusDictionary.ContainsKey(type))
            return;

        // Placed in world space and never reparented, so only a stop is needed when the time runs
        // out.
        if (takeBonusDictionary[type].particle != null)
        {
            takeBonusDictionary[type].particle.transform.position = pos;
            takeBonusDictionary[type].particle.gameObject.SetActive(true);
            takeBonusDictionary[type].particle.Play(true);

            if (takeBonusDictionary[type].time > 0)
            {
                StartCoroutine(StopAddsParticle(takeBonusDictionary[type].particle, takeBonusDictionary[type].time));
            }
        }
    }

    private IEnumerator StopParticle(ParticleSystem system, float time)
    {
        yield return new WaitForSeconds(time);
        // Moves the particle back under this object so that a later UseEffect can parent it to the
        // player again.
        system.transform.SetParent(selfTransform);
        system.Stop(true);
    }

    private IEnumerator StopAddsParticle(ParticleSystem system, float time)
    {
        yield return new WaitForSeconds(time);
        system.Stop(true);
    }

    public void UseHealthPotion()
    {
        // Any remaining count returned by UseBonus is discarded.
        UseBonus(PrizeType.HEALTH_POTION);
    }
}
