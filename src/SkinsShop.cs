/*
 * Builds a horizontal shop of hero skins from a cloud sheet, one panel per row, marks each panel
 * owned or equipped from the current hero's save, and equips or buys a skin when its panel is
 * tapped. Init must run first: it fills the dictionaries that OpenShop, BuySkin and SetNewSkin
 * read, and it hooks each panel's tap to BuySkin. Skins are keyed by a normalized name (trimmed,
 * spaces and hyphens turned to underscores, upper case), while panels are keyed by the raw sheet
 * name, so lookups convert between the two. Saved ownership and the equipped skin are addressed by
 * position, so sheet row order must match the hero's saved skins array.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinsShop : Shop
{
    /// <summary>
    /// Model prefabs matched to sheet rows by normalized name; the camera inside each prefab
    /// renders that skin's panel preview.
    /// </summary>
    public ModelPrefabs[] Skins;

    [Header("Prefabs:")] public SkinItemPanel ShopItemPrefab;

    public RenderTexture ExampleTexture;

    [Header("Root for content:")] public Transform rootWindowTransform;

    /// <summary>
    /// Keyed by normalized name and filled in sheet row order; OpenShop and SetNewSkin count
    /// positions while enumerating it and use them as indices into the hero's saved skins.
    /// </summary>
    public Dictionary<string, SkinCloudData> skinsDictionary = new Dictionary<string, SkinCloudData>();

    /// <summary>
    /// Keyed by the raw sheet name, not the normalized key, so callers pass skin.name here.
    /// </summary>
    public Dictionary<string, SkinItemPanel> shopItemsDictionary = new Dictionary<string, SkinItemPanel>();
    private Dictionary<string, ModelPrefabs> modelsDictionary = new Dictionary<string, ModelPrefabs>();

    /// <summary>
    /// Normalized key of the equipped skin; BuySkin uses it to find and clear the old panel's
    /// equipped marker.
    /// </summary>
    private string currentSkinName = string.Empty;
    /// <summary>
    /// Hero whose save the panels currently show; OpenShop compares it with the saved current hero
    /// to detect a switch.
    /// </summary>
    private int currentHero = 0;

    public override void Init()
    {
        if (Skins.Length > 0)
        {
            foreach (var skin in Skins)
            {
                // For example " Red-Knight " becomes "RED_KNIGHT"; two prefabs that normalize to
                // the same key make Add throw.
                var skinName = skin.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();
                modelsDictionary.Add(skinName, skin);
            }
        }

        // With no rows, Init stops here and builds no panels.
        var skins = LANRIDORCloud.ReadSheet<SkinCloudData>(GBNHZinit.CloudBalanceId, sheetName);
        if (skins == null || skins.Length <= 0) return;
        if (SaveManager.Instance)
            currentHero = SaveManager.Instance.saveCell.CURRENT_HERO;
        
        // Without a SaveManager the first sheet row counts as equipped.
        var currentSkinIndex =
            !SaveManager.Instance
                ? 0
                : SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].currentSkin;

        var index = 0;
        foreach (var skin in skins)
        {
            var skinName = skin.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();
            var shopItemName = shopType + "_" + skinName;
            skinsDictionary.Add(skinName, skin);
            // A price of 0 always counts as owned. Otherwise ownership is read by position, so the
            // saved skins array must follow sheet row order and be at least as long as the sheet;
            // with no SaveManager, a priced skin is not owned.
            skin.isBought = skin.price == 0 || SaveManager.Instance &&
                            SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].skins[index]
                                .isBought;

            // Records the key of the row whose position equals the saved skin index.
            if (index == currentSkinIndex)
                currentSkinName = skinName;

            // Panels are made only when both a root and a prefab are set; without them the skin
            // data is still loaded, but the later passes return early.
            if (rootWindowTransform && ShopItemPrefab)
            {
                var item = Instantiate(ShopItemPrefab, rootWindowTransform);
                if (item != null)
                {
                    item.gameObject.SetActive(true);
                    item.SetShopItem(shopType, skin.price, skin.name, skinName, skin.isBought, false);
                    // Only owned skins can show the equipped marker.
                    if (skin.isBought)
                        item.SetChanged(index == currentSkinIndex);

                    shopItemsDictionary.Add(skin.name, item);
                }
            }

            index++;
        }

        if (shopItemsDictionary.Count <= 0) return;
        // Second pass over the skins: gives each panel a rendered preview and wires its tap.
        foreach (var skin in skinsDictionary.Values)
        {
            if (skin == null) continue;
            var shopItem = shopItemsDictionary[skin.name];
            if (shopItem == null) continue;
            if (shopItem.itemImage && ExampleTexture && modelsDictionary.Count > 0)
            {
                var skinName = skin.name.Trim().Replace(" ", "_").Replace("-", "_").ToUpper();
                // The search includes inactive children; a camera that already has a target
                // texture is left alone, so its panel receives no texture here.
                var cameraSkin = modelsDictionary[skinName].prefab.GetComponentInChildren<Camera>(true);
                if (cameraSkin && !cameraSkin.targetTexture)
                {
                    // Each preview camera gets its own RenderTexture copying ExampleTexture's
                    // size, depth and format, so panels don't share one image.
                    var targetTexture = new RenderTexture(ExampleTexture.width, ExampleTexture.height,
                        ExampleTexture.depth,
                        ExampleTexture.format);
                    cameraSkin.targetTexture = targetTexture;
                    shopItem.itemImage.texture = cameraSkin.targetTexture;

                    cameraSkin.gameObject.SetActive(true);
                }
            }

            // The tap is wired for every panel, whether or not it received a preview.
            shopItem.tapToButton += BuySkin;
        }

        if (!rootWindowTransform) return;
        var gridLayoutGroup = rootWindowTransform.GetComponent<GridLayoutGroup>();
        var containerRectTransform = rootWindowTransform.GetComponent<RectTransform>();
        // Width is one cell plus spacing per panel, e.g. cell 200 and spacing 20 with 5 panels
        // gives 1100; without a grid each panel counts as 400. Height is kept.
        if (containerRectTransform)
            containerRectTransform.sizeDelta =
                new Vector2((!gridLayoutGroup ? 400 : gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) *
                            shopItemsDictionary.Count,
                    containerRectTransform.sizeDelta.y);
    }

    public override void OpenShop()
    {
        base.OpenShop();
        // Panels are rebuilt only when the saved current hero differs from the one last shown.
        if (SaveManager.Instance && currentHero != SaveManager.Instance.saveCell.CURRENT_HERO)
        {
            // Ownership and the skin in hand are reloaded from the new hero's save.
            currentHero = SaveManager.Instance.saveCell.CURRENT_HERO;
            var hero = SaveManager.Instance.saveCell.Heroes[currentHero];
            var index = 0;
            foreach (var skin in skinsDictionary)
            {
                skin.Value.isBought = skin.Value.price == 0 || hero.skins[index].isBought;
                if (index == hero.currentSkin)
                    currentSkinName = skin.Key;
                // The marker is cleared first; the last SetShopItem argument then marks the saved
                // skin, and index++ there advances once per row after the comparison.
                shopItemsDictionary[skin.Value.name].SetChanged(false);
                shopItemsDictionary[skin.Value.name].SetShopItem(shopType, skin.Value.price, skin.Value.name, skin.Key, skin.Value.isBought, index++ == hero.currentSkin);
            }
        }
        foreach (var skinItem in shopItemsDictionary.Values)
            skinItem.gameObject.SetActive(true);
    }

    /// <summary>
    /// The panel's itemName is looked up in skinsDictionary, so it must hold the normalized key;
    /// taps without a MoneyController or with an unknown key do nothing.
    /// </summary>
    public void BuySkin(SkinItemPanel itemPanel)
    {
        if (!itemPanel)
            return;

        var skinName = itemPanel.itemName;

        if (!MoneyController.Instance || !skinsDictionary.ContainsKey(skinName)) return;
        
        // An owned skin is equipped with no charge.
        if (skinsDictionary[skinName].isBought)
        {
            // The old equipped panel is cleared before the new one is marked, so only one shows
            // the marker.
            shopItemsDictionary[skinsDictionary[currentSkinName].name].SetChanged(false);
            SetNewSkin(skinName);
            itemPanel.SetChanged(true);
        }
        else
        {
            // If the charge fails, nothing changes.
            var purchaseSucceded = MoneyController.Instance.BuyItem(skinsDictionary[skinName].price);

            if (!purchaseSucceded)
                return;

            // Ownership is set in memory here; SetNewSkin writes the bought flag into the save.
            skinsDictionary[skinName].isBought = true;
            shopItemsDictionary[skinsDictionary[currentSkinName].name].SetChanged(false);
            SetNewSkin(skinName);
            itemPanel.SetChanged(true);
            if (LANRIDORFlurry.Instance != null)
            {
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", skinName);
            }
            GBNHZshow.Instance.Show("buyitem");
        }
    }

    /// <summary>
    /// Finds the skin's position by enumerating keys, stores it as the hero's currentSkin and marks
    /// that saved slot bought, then saves. The in-memory current skin and ChangeItemNameAction are
    /// updated even without a SaveManager.
    /// </summary>
    private void SetNewSkin(string newSkinName)
    {
        if (SaveManager.Instance != null)
        {
            if (skinsDictionary.ContainsKey(newSkinName))
            {
                var index = 0;
                foreach (var key in skinsDictionary.Keys)
                {
                    if (key.Equals(newSkinName))
                    {
                        SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].currentSkin =
                            index;
                        SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].skins[index].isBought = true;
                        break;
                    }

                    index++;
                }
            }

            // Data is saved even when the name was not found.
            SaveManager.Instance.SaveData();
        }

        currentSkinName = newSkinName;
        if (ChangeItemNameAction != null)
            ChangeItemNameAction(currentSkinName);
    }
}
