/*
 * Keeps timed totems in step between scene buttons, cloud sheet rows and the save. Init indexes
 * saved totems by name, sets each button's active state and fill from saved time, then reads the
 * sheet, hooks gold purchases to the buttons and copies each row's time and value into the
 * matching save entry. Buying, by gold or by reward, refills saved time to maxTime, saves, shows
 * the button full and raises buyTotemAction. OpenShop refreshes the buttons from saved time.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TotemShop - Класс магазина тотемов
/// </summary>
public class TotemShop : Shop
{
    /// <summary>
    /// Массив тотемов
    /// </summary>
    public Totem[] Totems;

    /// <summary>
    /// Raised with the totem name after every purchase, whether by gold or by reward.
    /// </summary>
    public Action<string> buyTotemAction;

    /// <summary>
    /// Словарь тотемов в облаке
    /// </summary>
    public Dictionary<string, TotemCloudData> totemsDict = new Dictionary<string, TotemCloudData>();

    private Dictionary<string, Totem> totemsButtonDict = new Dictionary<string, Totem>();
    /// <summary>
    /// Maps a totem name to its index in saveCell.Totems; duplicate saved names make Add throw.
    /// </summary>
    public Dictionary<string, int> totemsSaveCellDict = new Dictionary<string, int>();

    #region LANRIDORShopController methods

    /// <summary>
    /// Метод инициализации
    /// </summary>
    public override void Init()
    {
        // Falls back to the "totems" sheet when no sheet list is available.
        if (SheetsManager.Instance && SheetsManager.Instance.sheetsList)
            sheetName = SheetsManager.Instance.sheetsList.TotemsSheet;
        else
            sheetName = "totems";

        if (SaveManager.Instance && SaveManager.Instance.saveCell)
        {
            for (var i = 0; i < SaveManager.Instance.saveCell.Totems.Length; i++)
                totemsSaveCellDict.Add(SaveManager.Instance.saveCell.Totems[i].totem, i);
        }

        for (var i = 0; i < Totems.Length; i++)
        {
            // Buttons with an empty name are skipped and can't be bought through this shop.
            if (Totems[i].TotemName.Length <= 0) continue;
            totemsButtonDict.Add(Totems[i].TotemName, Totems[i]);
            var isActive = false;
            var amount = 0.0f;
            if (totemsSaveCellDict.ContainsKey(Totems[i].TotemName))
            {
                var saveCellTotemIndex = totemsSaveCellDict[Totems[i].TotemName];
                isActive = SaveManager.Instance.saveCell.Totems[saveCellTotemIndex].time > 0;
                // Fill is remaining time over full time, e.g. 30 of 120 gives 0.25. This uses the
                // saved maxTime, before the sheet loop below updates it.
                amount = SaveManager.Instance.saveCell.Totems[saveCellTotemIndex].time /
                         SaveManager.Instance.saveCell.Totems[saveCellTotemIndex].maxTime;
            }

            Totems[i].InitTotem(isActive);
            Totems[i].SetAmount(amount);
        }

        var totemsArray = LANRIDORCloud.ReadSheet<TotemCloudData>(GBNHZinit.CloudBalanceId, sheetName);
        if (totemsArray != null && totemsArray.Length > 0)
        {
            for (var i = 0; i < totemsArray.Length; i++)
            {
                // Duplicate row names make Add throw.
                totemsDict.Add(totemsArray[i].name, totemsArray[i]);
                if (totemsButtonDict.ContainsKey(totemsArray[i].name))
                    totemsButtonDict[totemsArray[i].name].buyTotemAction += BuyTotemByGold;

                // Rows with no save entry still become buyable, but nothing is copied into the
                // save for them.
                if (!totemsSaveCellDict.ContainsKey(totemsArray[i].name)) continue;
                var saveCellTotemIndex = totemsSaveCellDict[totemsArray[i].name];
                SaveManager.Instance.saveCell.Totems[saveCellTotemIndex].maxTime =
                    totemsArray[i].time;
                SaveManager.Instance.saveCell.Totems[saveCellTotemIndex].value =
                    totemsArray[i].value;
            }
        }
    }

    public override void OpenShop()
    {
        base.OpenShop();
        
        // Only active totems get a new fill; inactive ones keep whatever fill they last had.
        foreach (var key in totemsSaveCellDict.Keys)
        {
            if (totemsButtonDict.ContainsKey(key))
            {
                var isActive = SaveManager.Instance.saveCell.Totems[totemsSaveCellDict[key]].time > 0;
                totemsButtonDict[key].SetActiveTotem(isActive);

                if (isActive)
                {
                    totemsButtonDict[key].SetAmount(SaveManager.Instance.saveCell.Totems[totemsSaveCellDict[key]].time /
                                                    SaveManager.Instance.saveCell.Totems[totemsSaveCellDict[key]].maxTime);
                }
            }
        }
    }

    #endregion

    #region Custom methods

    /// <summary>
    /// Grants a totem at no cost when both the sheet and the save know its name.
    /// </summary>
    public void BuyTotemByReward(string totemName)
    {
        if (totemsDict.ContainsKey(totemName) && totemsSaveCellDict.ContainsKey(totemName))
        {
            if (LANRIDORFlurry.Instance)
                LANRIDORFlurry.Instance.pSetEventStr("Reward Booster " + totemName + " Earned");
            BuyTotem(totemName);
        }
    }

    private void BuyTotem(string totemName)
    {
        // Refills time to the full duration taken from the sheet.
        SaveManager.Instance.saveCell.Totems[totemsSaveCellDict[totemName]].time =
            SaveManager.Instance.saveCell.Totems[totemsSaveCellDict[totemName]].maxTime;
        SaveManager.Instance.SaveData();

        totemsButtonDict[totemName].SetActiveTotem(true);
        totemsButtonDict[totemName].SetAmount(1);
        if (buyTotemAction != null)
            buyTotemAction(totemName);
    }

    private void BuyTotemByGold(string totemName)
    {
        // The price is the amazon field truncated to int, e.g. 49.9 charges 49; the charge runs
        // only after the name checks pass.
        if (totemsDict.ContainsKey(totemName) && totemsSaveCellDict.ContainsKey(totemName) && MoneyController.Instance &&
            MoneyController.Instance.BuyItem((int) totemsDict[totemName].amazon))
        {
            if (LANRIDORFlurry.Instance)
                LANRIDORFlurry.Instance.pSetEventStr("Buy Item Totem " + totemName);
            BuyTotem(totemName);
        }
    }

    #endregion
}

/// <summary>
/// TotemCloudData класс тотемов в облаке
/// </summary>
[Serializable]
public class TotemCloudData
{
    public string name;
    /// <summary>
    /// Full duration, copied into the save entry's maxTime during Init.
    /// </summary>
    public float time;
    public float value;
    public float amazon;
}

/// <summary>
/// TotemData класс тотемов в сейв данных
/// </summary>
[Serializable]
public class TotemData
{
    public string totem;
    /// <summary>
    /// Remaining time; above 0 the totem counts as active.
    /// </summary>
    public float time;
    public float maxTime;
    public float value;
}
