/*
 * Builds the hero selection shop with one panel per hero row in the sheet. Ownership comes from
 * the save's Heroes list, and a saved value of 2 marks the equipped hero. A normalized key, made
 * by trimming, turning spaces and hyphens into underscores and uppercasing, links the sheet row,
 * the saved hero and the preview model. shopItemsDictionary uses the raw sheet name instead.
 * BuySkin either equips an owned hero, or charges the price, marks the hero bought and equips it
 * through SetNewSkin, which updates the saved values and writes the save.
 */
using System.Collections.Generic;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;


public class HeroesShop : Shop
{
    public ModelPrefabs[] Skins;

    [Header("Prefabs:")]
    public SkinItemPanel ShopItemPrefab;
    public RenderTexture ExampleTexture;

    [Header("Root for content:")]
    public Transform rootWindowTransform;

    public Dictionary<string, HeroesData>     heroesDataDictionary = new Dictionary<string, HeroesData>();
    public Dictionary<string, HeroesCloudData> cloudDataDictionary = new Dictionary<string, HeroesCloudData>();

    public Dictionary<string, SkinItemPanel> shopItemsDictionary = new Dictionary<string, SkinItemPanel>();

    private Dictionary<string, ModelPrefabs> modelsDictionary = new Dictionary<string, ModelPrefabs>();

    /// <summary>
    /// Holds the normalized key of the equipped hero: the row whose saved value is 2 in Init, then
    /// each hero chosen in BuySkin.
    /// </summary>
    private string currentHeroName = string.Empty;//save current skin

    public override void Init()
    {
        if (Skins.Length > 0)
        {
            foreach (ModelPrefabs skin in Skins)
            {                
                // For example, a model named "Dark-knight " becomes DARK_KNIGHT; two models with
                // the same key make Add throw.
                string key = skin.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();
                modelsDictionary.Add(key, skin);
            }
        }

        HeroesCloudData[] cloudData = LANRIDORCloud.ReadSheet<HeroesCloudData>(GBNHZinit.CloudBalanceId, sheetName);

        if (cloudData != null && cloudData.Length > 0)
        {
            // Saved heroes are indexed by the same normalized key, so sheet rows can find them.
            foreach (HeroesData hero in SaveManager.Instance.saveCell.Heroes)
                heroesDataDictionary.Add(hero.heroName.Trim().Replace(" ", "_").Replace("-", "_").ToUpper(), hero);

            foreach (HeroesCloudData cloudItem in cloudData)
            {
                bool isBought = false;
                string nameKey = cloudItem.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();

                cloudDataDictionary.Add(nameKey, cloudItem);

                // A value of 2 marks the equipped hero; SetNewSkin writes 1 for the hero being
                // left and 2 for the new one.
                int saveValue = SaveManager.Instance.GetValueByName(nameKey);

                // Ownership comes from the save's hero with this normalized key.
                if (heroesDataDictionary.ContainsKey(nameKey))
                {
                    heroesDataDictionary[nameKey].cloudData = cloudItem;
                    isBought = heroesDataDictionary[nameKey].isBought;
                }

                if (saveValue == 2)
                {
                    currentHeroName = nameKey;
                }
				
				if (rootWindowTransform && ShopItemPrefab)
				{
					SkinItemPanel item = GameObject.Instantiate(ShopItemPrefab, rootWindowTransform);

	                if (item != null)
	                {
	                    item.gameObject.SetActive(true);

	                    // Panels start as not equipped; owned ones are then marked from the saved
	                    // value.
	                    item.SetShopItem(shopType, cloudItem.price, cloudItem.name, nameKey, isBought, false);
	                    if (isBought)
	                    {
	                        item.SetChanged(saveValue == 2);
	                    }
	                    // Keyed by the raw sheet name, which the preview loop below reads back
	                    // from cloudDataDictionary's values.
	                    shopItemsDictionary.Add(cloudItem.name, item);
	                }
				}
            }

            if (shopItemsDictionary.Count > 0)
            {
                foreach (var itemData in cloudDataDictionary.Values)
                {
                    if (itemData != null)
                    {
                        SkinItemPanel curItem = shopItemsDictionary[itemData.name];
                        if (curItem != null)
                        {
                            if (curItem.itemImage && ExampleTexture && modelsDictionary.Count > 0)
                            {
                                string itemName = itemData.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();
                                // Every sheet hero needs a model in Skins under the same key, or
                                // the indexer throws; the search for a camera includes inactive
                                // children.
                                var cameraForPreview = modelsDictionary[itemName].prefab.GetComponentInChildren<Camera>(true);
                                // A camera that already has a target texture keeps it, and the
                                // panel image is left as it was.
                                if (cameraForPreview && !cameraForPreview.targetTexture)
                                {
                                    var rt = new RenderTexture(ExampleTexture.width, ExampleTexture.height, ExampleTexture.depth, ExampleTexture.format);

                                    cameraForPreview.targetTexture = rt;
                                    curItem.itemImage.texture = cameraForPreview.targetTexture;
                                    cameraForPreview.gameObject.SetActive(true);
                                }
                            }
                            curItem.tapToButton += BuySkin;
                        }
                    }
                }

                if (rootWindowTransform)
                {
                    GridLayoutGroup gridComponent = rootWindowTransform.GetComponent<GridLayoutGroup>();
                    RectTransform rect = rootWindowTransform.GetComponent<RectTransform>();
                    if (rect)
                    {
                        // The content width is the item count times cell width plus spacing, or
                        // 400 per item when there is no GridLayoutGroup. For example, cells of 300
                        // with spacing 20 and five items give 1600.
                        rect.sizeDelta = new Vector2(((gridComponent ? (gridComponent.cellSize.x + gridComponent.spacing.x) : 400f) * shopItemsDictionary.Count), rect.sizeDelta.y);
                    }
                }
            }
        }
    }

    public override void OpenShop()
    {
        base.OpenShop();

        // Every panel is reactivated each time the shop opens.
        foreach (var item in shopItemsDictionary.Values)
        {
            item.gameObject.SetActive(true);
        }
    }

    public void BuySkin(SkinItemPanel itemPanel)
    {
        if (itemPanel == null)
        {
            return;
        }

        // heroesDataDictionary is read here by the normalized key, as Init fills it.
        string name = itemPanel.itemName;

        if (MoneyController.Instance != null && heroesDataDictionary.ContainsKey(name))
        {
            if (heroesDataDictionary[name].isBought)
            {
                // The old panel is unmarked before SetNewSkin overwrites currentHeroName. It is
                // found through the saved hero's heroName, which must equal the sheet name used as
                // the panel key.
                shopItemsDictionary[heroesDataDictionary[currentHeroName].heroName].SetChanged(false);

                SetNewSkin(name);

                itemPanel.SetChanged(true);
            }
            else
            {
                // The price comes from the sheet row that Init attached to the saved hero.
                if (MoneyController.Instance.BuyItem(heroesDataDictionary[name].cloudData.price))
                {
                    // The entry is the save's hero, so SetNewSkin's SaveData writes ownership.
                    heroesDataDictionary[name].isBought = true;

                    shopItemsDictionary[heroesDataDictionary[currentHeroName].heroName].SetChanged(false);

                    SetNewSkin(name);

                    itemPanel.SetChanged(true);
                    if (LANRIDORFlurry.Instance != null)
                    {
                        LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", name);
                    }
                    GBNHZshow.Instance.Show("buyitem");
                }
            }
        }
    }

    private void SetNewSkin(string newSkinName)
    {
        if (SaveManager.Instance != null)
        {
            // The hero being left gets 1 and the new one gets 2, then the save is written;
            // currentHeroName changes only after that.
            SaveManager.Instance.SetIntValueByName(currentHeroName, 1);
            SaveManager.Instance.SetIntValueByName(newSkinName, 2);
            SaveManager.Instance.SaveData();
        }

        currentHeroName = newSkinName;

        if (ChangeItemNameAction != null)
        {
            // Listeners receive the normalized key of the new hero.
            ChangeItemNameAction(currentHeroName);
        }
    }
}

[System.Serializable]
public class HeroesCloudData
{
    public string name;
    public int price;
    public string description;
}

[System.Serializable]
public class HeroesData
{
    public string heroName;
    /// <summary>
    /// Filled in Init from the sheet row with the same normalized key.
    /// </summary>
    public HeroesCloudData cloudData;
    public bool isBought;
    public int currentSkin;
    public int currentWeapon;
    public List<SkinCloudData> skins;
    /// <summary>
    /// This hero's saved stat levels, which CharacteristicsShop reads, increments and extends.
    /// </summary>
    public List<CharacteristicData> stats;
}
