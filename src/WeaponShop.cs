/*
 * Builds weapon shop panels from a cloud sheet, using each row's position as its ID, as its index
 * into the saved weapons and as the hero's currentWeapon. Init grows the save to fit the sheet,
 * reads each slot's state (1 or more is owned, 2 is equipped), then gives every panel stat bars, a
 * sprite and a rendered 3D preview and wires its tap to BuyWeapon. BuyWeapon equips an owned
 * weapon or charges for a new one, and SetNewWeapon saves the choice and raises ChangeItemAction.
 * GetWeaponStats hands out a row's attack figures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// WeaponShop - Класс магазина оружия
/// </summary>
public class WeaponShop : Shop
{
    /// <summary>
    /// WeaponPrefabs массив оружий
    /// </summary>
    public WeaponPrefabs[] weapons;

    [Header("Prefabs:")] public ShopItemPanel shopItemPrefab;

    public RenderTexture exampleTexture;

    /// <summary>
    /// Root: корень для элементов магазина
    /// </summary>
    [Header("Root for content:")] public Transform rootWindowTransform;

    /// <summary>
    /// Позиция далеко в параллельной сцене
    /// </summary>
    private Vector3 farPoint = new Vector3(-1000, -1000, -1000);

    /// <summary>
    /// Словарь данных оружия
    /// </summary>
    public Dictionary<int, WeaponsCloudData> weaponsDictionary = new Dictionary<int, WeaponsCloudData>();

    /// <summary>
    /// Словарь занчений ShopItemPanel
    /// </summary>
    public Dictionary<string, ShopItemPanel> shopItemsDictionary = new Dictionary<string, ShopItemPanel>();

    /// <summary>
    /// Словарь префабов, где ключем является имя
    /// </summary>
    private Dictionary<string, WeaponPrefabs> modelsDictionary = new Dictionary<string, WeaponPrefabs>();

    /// <summary>
    /// Текущая WeaponID в магазине
    /// </summary>
    private int currentWeaponID;

    private int maxValue = 10;

    #region LANRIDORShopController methods

    /// <summary>
    /// Метод инициализации
    /// </summary>
    public override void Init()
    {
        // Falls back to the "weapons" sheet when no sheet list is available.
        if (SheetsManager.Instance && SheetsManager.Instance.sheetsList)
            sheetName = SheetsManager.Instance.sheetsList.WeaponsSheet;
        else
            sheetName = "weapons";

        if (weapons.Length > 0)
        {
            foreach (var wp in weapons)
            {
                // Keyed by the prefab's name as is, so sheet names must match it exactly;
                // duplicate names make Add throw.
                modelsDictionary.Add(wp.name, wp);
            }
        }

        var weaponsCloudDatas = LANRIDORCloud.ReadSheet<WeaponsCloudData>(GBNHZinit.CloudBalanceId, sheetName);
        if (weaponsCloudDatas != null && weaponsCloudDatas.Length > 0 && SaveManager.Instance &&
            SaveManager.Instance.saveCell)
        {
            var itemMaxValue = 0.0f;
            var playerMaxValue = 0.0f;
            var index = 0;
            // Save slots are added when the sheet has more rows than the save. Existing slots are
            // kept as they are.
            if (SaveManager.Instance.saveCell.Weapons == null || SaveManager.Instance.saveCell.Weapons.Length < weaponsCloudDatas.Length)
                SaveManager.Instance.SetWeapons(weaponsCloudDatas.Length);
            foreach (var wp in weaponsCloudDatas)
            {
                weaponsDictionary.Add(index, wp);
                if (itemMaxValue < wp.shopDamage)
                    itemMaxValue = wp.shopDamage;

                if (playerMaxValue < wp.shopMobility)
                    playerMaxValue = wp.shopMobility;

                // Slot i always pairs with sheet row i.
                var stateItem = SaveManager.Instance.saveCell.Weapons[index].state;
                // Writes the row's name into the slot, so the save follows the current sheet
                // order.
                SaveManager.Instance.saveCell.Weapons[index].name = wp.name;
                wp.isBought = stateItem >= 1;
                // If several slots hold state 2, the last one becomes current.
                if (stateItem == 2)
                {
                    currentWeaponID = index;
                    SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].currentWeapon =
                        currentWeaponID;
                }

                if (rootWindowTransform && shopItemPrefab)
                {
                    var item = Instantiate(shopItemPrefab, rootWindowTransform);
                    if (item != null)
                    {
                        item.gameObject.SetActive(true);
                        // The panel carries the row index as its item ID, which BuyWeapon reads
                        // back.
                        item.SetShopItem(shopType, wp.price, wp.name, index, wp.isBought, false);
                        if (wp.isBought)
                            item.SetChanged(stateItem == 2);

                        // Panels are keyed by weapon name; duplicate names make Add throw.
                        shopItemsDictionary.Add(wp.name, item);
                    }
                }

                index++;
            }
            
            if (shopItemsDictionary.Count > 0)
            {
                var previewIndex = 0;
                foreach (var weapon in weaponsDictionary.Values)
                {
                    if (weapon != null)
                    {
                        var shopItem = shopItemsDictionary[weapon.name];
                        if (shopItem != null)
                        {
                            // Bars are rounded with a floor of 1: 0.4 rounds to 0 and shows 1; 2.5
                            // rounds to even, giving 2.
                            var damageValue = Mathf.RoundToInt(weapon.shopDamage);
                            if (damageValue == 0) damageValue = 1;
                            var mobilityValue = Mathf.RoundToInt(weapon.shopMobility);
                            if (mobilityValue == 0) mobilityValue = 1;

                            shopItem.SetBars(damageValue, mobilityValue);
                            if (shopItem.itemImage)
                            {
                                // The sprite is shown only if a model with a sprite exists for the
                                // name; otherwise the image is hidden.
                                var hasSprite = false;
                                if (modelsDictionary.ContainsKey(weapon.name))
                                {
                                    if (modelsDictionary[weapon.name].weaponSprite)
                                    {
                                        shopItem.itemImage.sprite = modelsDictionary[weapon.name].weaponSprite;
                                        shopItem.itemImage.gameObject.SetActive(true);
                                        hasSprite = true;
                                    }
                                }

                                if (!hasSprite)
                                    shopItem.itemImage.gameObject.SetActive(false);
                            }

                            if (shopItem.rawImage && exampleTexture)
                            {
                                var model = modelsDictionary[weapon.name];
                                if (model.shopPrefab)
                                {
                                    // Each preview sits 100 units further along -z from farPoint
                                    // so previews stay apart; the third lands at
                                    // (-1000,-1000,-1200). previewIndex advances only when a
                                    // preview is spawned.
                                    var preview = Instantiate(modelsDictionary[weapon.name].shopPrefab,
                                        farPoint + new Vector3(0, 0, -100 * previewIndex),
                                        modelsDictionary[weapon.name].shopPrefab.transform.rotation).transform;
                                    // Previews are parented to the shop, so they move and are
                                    // destroyed with it.
                                    preview.SetParent(transform);
                                    var cameraContent = preview.GetComponentInChildren<Camera>();
                                    previewIndex++;
                                    if (cameraContent)
                                    {
                                        shopItem.rawImage.gameObject.SetActive(true);
                                        // Each preview camera gets its own RenderTexture copying
                                        // exampleTexture's size, depth and format.
                                        var targetTexture = new RenderTexture(exampleTexture.width,
                                            exampleTexture.height, exampleTexture.depth,
                                            exampleTexture.format);
                                        shopItem.rawImage.texture = targetTexture;
                                        cameraContent.targetTexture = targetTexture;
                                    }
                                    else
                                        shopItem.rawImage.gameObject.SetActive(false);
                                }
                                else
                                    shopItem.rawImage.gameObject.SetActive(false);
                            }

                            // The tap is wired for every panel, whatever preview it got.
                            shopItem.tapToButton += BuyWeapon;
                        }
                    }
                }

                if (rootWindowTransform)
                {
                    var gridLayoutGroup = rootWindowTransform.GetComponent<GridLayoutGroup>();
                    var containerRectTransform = rootWindowTransform.GetComponent<RectTransform>();
                    // Width is one cell plus spacing per panel, e.g. cell 200 and spacing 20 with
                    // 4 panels gives 880; without a grid each panel counts as 400. Height is kept.
                    if (containerRectTransform)
                        containerRectTransform.sizeDelta =
                            new Vector2((!gridLayoutGroup ? 400 : gridLayoutGroup.cellSize.x + gridLayoutGroup.spacing.x) *
                                        shopItemsDictionary.Count,
                                containerRectTransform.sizeDelta.y);
                    
                }
            }
        }
    }

    public override void OpenShop()
    {
        base.OpenShop();
        
        foreach (var gunItem in shopItemsDictionary.Values)
            gunItem.gameObject.SetActive(true);
    }

    /// <summary>
    /// Метод покупки оружия
    /// </summary>
    /// <param name="itemPanel">панель товара оружия</param>
    public void BuyWeapon(ShopItemPanel itemPanel)
    {
        if (!itemPanel)
            return;

        // itemID is the sheet row index given to the panel in Init.
        var weaponID = itemPanel.itemID;

        if (MoneyController.Instance == null || !weaponsDictionary.ContainsKey(weaponID)) return;
        
        if (weaponsDictionary[weaponID].isBought)
        {
            // The old equipped panel is cleared first, so only one panel shows the marker.
            shopItemsDictionary[weaponsDictionary[currentWeaponID].name].SetChanged(false);
            SetNewWeapon(weaponID);
            itemPanel.SetChanged(true);
        }
        else
        {
            // If the charge fails, nothing changes.
            var purchaseSucceded = MoneyController.Instance.BuyItem(weaponsDictionary[weaponID].price);

            if (!purchaseSucceded)
                return;

            // Ownership is set in memory here; SetNewWeapon then stores the choice through
            // SaveManager.
            weaponsDictionary[weaponID].isBought = true;
            shopItemsDictionary[weaponsDictionary[currentWeaponID].name].SetChanged(false);
            SetNewWeapon(weaponID);
            itemPanel.SetChanged(true);
            if (LANRIDORFlurry.Instance != null)
            {
                LANRIDORFlurry.Instance.pSetEventKeyVal("Buy Item", weaponsDictionary[weaponID].name);
            }
            GBNHZshow.Instance.Show("buyitem");
        }
    }

    /// <summary>
    /// Метод выбора нового оружия
    /// </summary>
    /// <param name="weaponID"></param>
    private void SetNewWeapon(int weaponID)
    {
        if (SaveManager.Instance != null)
        {
            SaveManager.Instance.SetCurrentWeapon(weaponID);
            // The hero's currentWeapon is written directly as well as through SetCurrentWeapon
            // before saving.
            SaveManager.Instance.saveCell.Heroes[SaveManager.Instance.saveCell.CURRENT_HERO].currentWeapon = weaponID;
            SaveManager.Instance.SaveData();
        }

        currentWeaponID = weaponID;
        // currentWeaponID and listeners are updated even without a SaveManager.
        if (ChangeItemAction != null)
            ChangeItemAction(currentWeaponID);
    }

    #endregion

    #region Custom methods
    /// <summary>
    /// Метод получения урона оружия
    /// </summary>
    /// <param name="weaponID"></param>
    /// <param name="damageArray"></param>
    /// <param name="staminaArray"></param>
    /// <returns></returns>
    public bool GetWeaponStats(int weaponID, ref float[] damageArray,
        ref float[] staminaArray)
    {
        // Returns three values per array in first, second, third attack order; for an unknown ID
        // the arrays are left untouched and false is returned.
        if (weaponsDictionary.ContainsKey(weaponID))
        {
            damageArray = new[]
            {
                weaponsDictionary[weaponID].firstAttack, weaponsDictionary[weaponID].secondAttack,
                weaponsDictionary[weaponID].thirdAttack
            };
            staminaArray = new[]
            {
                weaponsDictionary[weaponID].firstAttackEndurance,
                weaponsDictionary[weaponID].secondAttackEndurance,
                weaponsDictionary[weaponID].thirdAttackEndurance
            };
            return true;
        }

        return false;
    }
    #endregion
}
