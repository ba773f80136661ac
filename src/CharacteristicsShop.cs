/*
 * Builds the hero stat upgrade shop. Rows from the skills sheet become Characteristics entries in
 * charaDict under a normalized key, and rows from the prices sheet attach ten prices to them.
 * charaStatsDict maps each key to that stat's index in the current hero's saved stats, so levels
 * can be read and written. Init must fill charaDict before building charaStatsDict and before the
 * price loop, which indexes charaDict directly. Upgrade items get their prices and levels and
 * report purchases to CheckUpgrade, and OpenShop redoes the level mapping when the selected hero
 * changes.
 */
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;

public class CharacteristicsShop : Shop
{
    public UpgradableAbility[] AbilityShopItems;
    /// <summary>
    /// Index into saveCell.Heroes whose saved stats are read and written; it stays 0 when there is
    /// no SaveManager.
    /// </summary>
    private int currentHero = 0;
    
    [Header("UI:")]
    public UnityEngine.UI.RawImage rawImage;
    public RenderTexture exampleTexture;
    public GameObject HeroForShopPrefab;

    private Camera HeroCamera;

    /// <summary>
    /// Name of the sheet holding the ten per-level prices; Init sets it together with sheetName and
    /// falls back to fixed names when SheetsManager or its list is missing.
    /// </summary>
    protected string sheetCharacteristicsPricesName = string.Empty;

    /// <summary>
    /// Stat definitions keyed by normalized name; charaStatsDict maps the same keys to indexes in
    /// the current hero's stats list.
    /// </summary>
    public Dictionary<string, Characteristics> charaDict = new Dictionary<string, Characteristics>();
    public Dictionary<string, int> charaStatsDict = new Dictionary<string, int>();

    public override void Init()
    {
        if (SheetsManager.Instance && SheetsManager.Instance.sheetsList)
        {
            sheetName = SheetsManager.Instance.sheetsList.SkillsSheet;
            sheetCharacteristicsPricesName = SheetsManager.Instance.sheetsList.SkillsPricesSheet;
        }
        else
        {
            sheetName = "skills";
            sheetCharacteristicsPricesName = "skills_prices";
        }

        if (SaveManager.Instance)
        {
            currentHero = SaveManager.Instance.saveCell.CURRENT_HERO;
        }

        if (HeroForShopPrefab)
        {
            // The preview hero is spawned at -10000 on x and z and parented to the shop; its first
            // child camera, if any, becomes HeroCamera.
            Transform obj = Instantiate(HeroForShopPrefab, new Vector3(-10000, 0, -10000), HeroForShopPrefab.transform.rotation).transform;
            if (obj)
            {
                obj.SetParent(transform);
                HeroCamera = obj.GetComponentInChildren<Camera>();
            }
        }

        if (rawImage && exampleTexture)
        {
            // A new texture with the example's size, depth and format is shared by the raw image
            // and the hero camera, so the camera's output appears in the UI.
            var renderTexture = new RenderTexture(exampleTexture.width, exampleTexture.height, exampleTexture.depth, exampleTexture.format);
            rawImage.texture = renderTexture;

            if (HeroCamera)
            {
                HeroCamera.targetTexture = renderTexture;
            }
        }

        var charaCloudData = LANRIDORCloud.ReadSheet<CharacteristicsCloudData>(GBNHZinit.CloudBalanceId, sheetName);
        if (charaCloudData != null && charaCloudData.Length > 0)
        {
            for (int i = 0; i < charaCloudData.Length; i++)
            {
                var chara = new Characteristics();
                chara.name = charaCloudData[i].name;

                // After trimming, spaces and hyphens become underscores, e.g. "Max Speed" and
                // "Max-Speed" both give "Max_Speed". Save stat names are compared to this exact key.
                var key = chara.name.Trim().Replace(" ", "_").Replace("-", "_");

                chara.baseValue = charaCloudData[i].baseValue;

                // values keeps value1 to value10 in column order, so values[0] is value1.
                chara.values = new int[] { 
                    charaCloudData[i].value1, 
                    charaCloudData[i].value2,
                    charaCloudData[i].value3, 
                    charaCloudData[i].value4,
                    charaCloudData[i].value5, 
                    charaCloudData[i].value6,
                    charaCloudData[i].value7, 
                    charaCloudData[i].value8,
                    charaCloudData[i].value9, 
                    charaCloudData[i].value10 };

                // Two skills rows that normalize to the same key make Dictionary.Add throw.
                charaDict.Add(key, chara);
            }
        }

        // Must run after the skills loop because it walks charaDict's keys, and before the price
        // loop, which reads charaStatsDict.
        SetHeroStatsDictionary();

        var charaPriceCloudData = LANRIDORCloud.ReadSheet<CharacteristicsPricesCloudData>(GBNHZinit.CloudBalanceId, sheetCharacteristicsPricesName);
        if (charaPriceCloudData != null && charaPriceCloudData.Length > 0)
        {
            for (int i = 0; i < charaPriceCloudData.Length; i++)
            {
                string key = charaPriceCloudData[i].name.Trim().Replace(" ", "_").Replace("-", "_");
                // Each price row's normalized name must already be a key from the skills sheet, or
                // the indexer throws KeyNotFoundException; prices[0] is price1.
                charaDict[key].prices = new int[] {
                          charaPriceCloudData[i].price1,
                          charaPriceCloudData[i].price2,
                          charaPriceCloudData[i].price3,
                          charaPriceCloudData[i].price4,
                          charaPriceCloudData[i].price5,
                          charaPriceCloudData[i].price6,
                          charaPriceCloudData[i].price7,
                          charaPriceCloudData[i].price8,
                          charaPriceCloudData[i].price9,
                          charaPriceCloudData[i].price10
                    };

                if (SaveManager.Instance)
                {
                    if (charaStatsDict.ContainsKey(key))
                    {
                        // The level is read from the saved stat at the mapped index; a stat with
                        // no saved entry starts at level 0.
                        charaDict[key].level = SaveManager.Instance.saveCell.Heroes[currentHero].stats[charaStatsDict[key]].level;
                    }
                    else
                    {
                        charaDict[key].level = 0;
                    }
                }
            }
        }

        // An item whose normalized abilityTypeName has no entry in charaDict gets neither prices
        // nor the upgrade handler.
        for (int i = 0; i < AbilityShopItems.Length; i++)
        {
            if (AbilityShopItems[i] != null)
            {
                string key = AbilityShopItems[i].abilityTypeName.Trim().Replace(" ", "_").Replace("-", "_");
                if (charaDict.ContainsKey(key))
                {
                    AbilityShopItems[i].SetAbility(charaDict[key].prices, charaDict[key].level);
                    // The handler is subscribed only here; OpenShop refreshes the items but does
                    // not subscribe again.
                    AbilityShopItems[i].UpgradeEvent += CheckUpgrade;
                }
            }
        }
    }

    /// <summary>
    /// Rebuilt from scratch. Each charaDict key maps to the index of the first saved stat whose
    /// name equals it exactly, with case counting. For example, saved stats Armor and Max_Speed
    /// give Max_Speed mapped to 1. Keys with no saved stat get no entry.
    /// </summary>
    private void SetHeroStatsDictionary()
    {
        charaStatsDict.Clear();
        if (charaDict.Count > 0 && SaveManager.Instance)
        {
            foreach (var item in charaDict.Keys)
            {
                var index = SaveManager.Instance.saveCell.Heroes[currentHero].stats.FindIndex(x => x.name.Equals(item));
                if (index >= 0)
                {
                    charaStatsDict.Add(item, index);
                }
            }
        }
    }

    /// <summary>
    /// The mapping and levels are rebuilt only when CURRENT_HERO differs from the hero last used;
    /// without a SaveManager the index falls back to 0.
    /// </summary>
    public override void OpenShop()
    {
        base.OpenShop();
        if (SaveManager.Instance)
        {
            if (currentHero != SaveManager.Instance.saveCell.CURRENT_HERO)
            {
                currentHero = SaveManager.Instance.saveCell.CURRENT_HERO;
                SetHeroStatsDictionary();
                // Levels and items are reloaded from the new hero's stats.
                foreach (var item in AbilityShopItems)
                {
                    string key = item.abilityTypeName.Trim().Replace(" ", "_").Replace("-", "_");
                    if (!charaDict.ContainsKey(key)) continue;
                    charaDict[key].level = charaStatsDict.ContainsKey(key) ? SaveManager.Instance.saveCell.Heroes[currentHero].stats[charaStatsDict[key]].level : 0;
                    item.SetAbility(charaDict[key].prices, charaDict[key].level);
                }
            }
        }
        else
        {
            currentHero = 0;
        }
    }

    /// <summary>
    /// Handles an item's UpgradeEvent. The price is prices indexed by the current level, so it is
    /// the cost of the next level: with prices 100, 200, 300 and level 1, the charge is 200. If
    /// BuyItem returns false, nothing changes.
    /// </summary>
    public void CheckUpgrade(UpgradableAbility ability)
    {
        if (MoneyController.Instance != null)
        {
            string key = ability.abilityTypeName.Trim().Replace(" ", "_").Replace("-", "_");
            if (charaDict.ContainsKey(key))
            {
                int buyPrice = charaDict[key].prices[charaDict[key].level];
                if (MoneyController.Instance.BuyItem(buyPrice))
                {
                    ability.UpgradeAbility();
                    // The level is raised after UpgradeAbility, so the analytics event below
                    // reports the new level.
                    charaDict[key].level++;
                    if (LANRIDORFlurry.Instance != null)
                    {
                        LANRIDORFlurry.Instance.pSetEventNameKeyVal("Buy Upgrade", ability.abilityTypeName, charaDict[key].level.ToString());
                    }
                    GBNHZshow.Instance.Show("upgrade");
                    if (SaveManager.Instance)
                    {
                        int listCount = SaveManager.Instance.saveCell.Heroes[currentHero].stats.Count;
                        // Only the first save stat with this name is incremented; a stat missing
                        // from the save is added at the new level. Then the whole save is written.
                        for (int i = 0; i < listCount; i++)
                        {
                            if (SaveManager.Instance.saveCell.Heroes[currentHero].stats[i].name.Equals(key))
                            {
                                SaveManager.Instance.saveCell.Heroes[currentHero].stats[i].level++;
                                break;
                            }
                        }
                        if (SaveManager.Instance.saveCell.Heroes[currentHero].stats.FindIndex(x => x.name.Equals(key)) < 0)
                            SaveManager.Instance.saveCell.Heroes[currentHero].stats.Add(new CharacteristicData { name = key, level = charaDict[key].level });
                        SaveManager.Instance.SaveData();
                    }
                    if (ChangeItemNameAction != null)
                    {
                        // Listeners receive the raw abilityTypeName, not the normalized key.
                        ChangeItemNameAction(ability.abilityTypeName);
                    }
                }
            }

        }
    }
}
