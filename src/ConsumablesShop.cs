/*
 * Builds the consumables shop from the consumables sheet. Each row becomes a ConsumableShopItem
 * with its price, name and matching icon, and its shown amount is read from the save's Consumables
 * array. Icons are matched by uppercased name. positionDictionary maps each uppercased icon name
 * to the index of the save entry with that exact name, and every save lookup goes through it.
 * BuyConsumableItem checks the cap, charges money and raises the amount, then calls ViewStats,
 * which refreshes every item and writes the save.
 */
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;



public class ConsumablesShop : Shop
{
    private ConsumablesCloudData[] cloudData;

    [Header("Prefabs:")]
    public ConsumableShopItem shopItemPrefab;

    [Header("Root for content:")]
    public Transform rootWindowTransform;

    [Header("Icons:")]
    public ConsumablesIcons[] icons;

    /// <summary>
    /// Set once in Init; OpenShop refreshes amounts only when it is true, because ViewStats reads
    /// SaveManager without checks.
    /// </summary>
    private bool hasSaveCell;

    private Dictionary<string, ConsumableShopItem> shopItemsDictionary = new Dictionary<string, ConsumableShopItem>();
    private Dictionary<string, ConsumablesCloudData> cloudDataDictionary = new Dictionary<string, ConsumablesCloudData>();
    private Dictionary<string, ConsumablesIcons> iconsDictionary = new Dictionary<string, ConsumablesIcons>();
    /// <summary>
    /// Maps an uppercased consumable name to its index in saveCell.Consumables; only names that
    /// also have an icon entry are added.
    /// </summary>
    private Dictionary<string, int> positionDictionary = new Dictionary<string, int>();

    public override void Init()
    {
        hasSaveCell = SaveManager.Instance && SaveManager.Instance.saveCell;

        for (int i = 0; i < icons.Length; i++)
        {
            // Icon names are uppercased, and when two icons share a name, the first one is kept.
            string name = icons[i].name.ToUpper();

            if (!iconsDictionary.ContainsKey(name))
            {
                iconsDictionary.Add(name, icons[i]);
            }

            if (hasSaveCell)
            {
                for (int j = 0; j < SaveManager.Instance.saveCell.Consumables.Length; j++)
                {
                    if (SaveManager.Instance.saveCell.Consumables[j].name.Equals(name))
                    {
                        positionDictionary.Add(name, j);
                    }
                }
            }
        }

        if (SheetsManager.Instance && SheetsManager.Instance.sheetsList)
        {
            sheetName = SheetsManager.Instance.sheetsList.ConsumablesSheet;
        }
        else
        {
            sheetName = "consumables";
        }

        cloudData = LANRIDORCloud.ReadSheet<ConsumablesCloudData>(GBNHZinit.CloudBalanceId, sheetName);

        if (cloudData != null)
        {
            for (int i = 0; i < cloudData.Length; i++)
            {
                string nameForDic = cloudData[i].name.ToUpper();

                // This dictionary keeps the sheet's original spelling as its key, while icon and
                // position lookups use the uppercased form.
                cloudDataDictionary.Add(cloudData[i].name, cloudData[i]);

                Sprite itemSprite = null;

                if (iconsDictionary.ContainsKey(nameForDic))
                {
                    if (iconsDictionary[nameForDic].sprite)
                    {
                        itemSprite = iconsDictionary[nameForDic].sprite;
                    }
                }

                if (shopItemPrefab)
                {
                    ConsumableShopItem item;

                    // The first row reuses the prefab object itself and activates it if it is
                    // hidden. Later rows are clones placed under rootWindowTransform, so they copy
                    // that active state.
                    if (i == 0)
                    {
                        if (!shopItemPrefab.gameObject.activeSelf)
                        {
                            shopItemPrefab.gameObject.SetActive(true);
                        }

                        item = shopItemPrefab;
                    }
                    else
                    {
                        item = GameObject.Instantiate(shopItemPrefab, rootWindowTransform);
                    }

                    // The float price is cast to int, which truncates: 9.9 becomes 9.
                    item.SetShopItem((int)cloudData[i].price, cloudData[i].name, itemSprite);

                    // With a save, the shown amount and cap come from the save entry and the
                    // sheet's max for this name; without one, both are 0.
                    if (hasSaveCell)
                    {
                        var saveItem = SaveManager.Instance.saveCell.Consumables[positionDictionary[item.itemName]];

                        item.SetAmount(saveItem.amount, cloudDataDictionary[item.itemName].max);
                    }
                    else
                    {
                        item.SetAmount(0, 0);
                    }
                    
                    item.tapToButton += BuyConsumableItem;

                    shopItemsDictionary.Add(cloudData[i].name, item);
                }
            }
        }
    }

    public override void OpenShop()
    {
        base.OpenShop();

        if (hasSaveCell)
            ViewStats();
    }

    public void BuyConsumableItem(ConsumableShopItem item)
    {
        if (MoneyController.Instance != null && SaveManager.Instance != null)
        {
            var itemName = item.itemName.ToUpper();
            var consumableData = SaveManager.Instance.saveCell.Consumables[positionDictionary[itemName]];

            // A buy is allowed when the save entry's max is 0 or less, or when its amount is below
            // the sheet's max for that name. For example, amount 3 with a sheet max of 5 allows
            // it, and amount 5 does not.
            if (consumableData.max <= 0 || consumableData.amount < cloudDataDictionary[consumableData.name].max)
            {
                if (MoneyController.Instance.BuyItem(item.price))
                {
                    if (LANRIDORFlurry.Instance)
                    {
                        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", item.itemName);
                    }

                    consumableData.amount++;

                    // The bonus counter gets the new amount only when the save name contains both
                    // POTION and HEALTH.
                    if (consumableData.name.Contains("POTION") && consumableData.name.Contains("HEALTH") && BonusCounter.Instance)
                    {
                        BonusCounter.Instance.SetBonus(PrizeType.HEALTH_POTION, consumableData.amount);
                    }

                    // ViewStats refreshes every item's shown amount and then calls SaveData.
                    ViewStats();
                }
            }
        }
    }

    private void ViewStats()
    {
        foreach (var item in shopItemsDictionary.Values)
        {
            var saveItem = SaveManager.Instance.saveCell.Consumables[positionDictionary[item.itemName]];
            item.SetAmount(saveItem.amount, cloudDataDictionary[item.itemName].max);

            // Here the single substring HEALTH POTION must appear before the in-game interface is
            // updated.
            if (saveItem.name.Contains("HEALTH POTION") && GameIntreface.Instance)
            {
                GameIntreface.Instance.SetHealthPotion(saveItem.amount);
            }
        }

        SaveManager.Instance.SaveData();
    }
}

[System.Serializable]
public class ConsumablesCloudData
{
    public string name;
    public float  price;
    public string description;
    public string ability;
    public float  units;
    public float  percents;
    public int    max;
}
