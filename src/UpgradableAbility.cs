/*
 * Shows one upgradable ability. SetAbility stores the price table and level and redraws the texts
 * and the button. A click only raises UpgradeEvent. UpgradeAbility redraws one level up with the
 * stored prices, so SetAbility must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Строка улучшения характеристики: уровень, цена следующего уровня и кнопка покупки.
/// </summary>
public class UpgradableAbility : MonoBehaviour
{
    public string abilityTypeName;

    [Header("UI:")]
    public Text levelText;
    public Text priceText;
    public Button upgradeButton;

    public Action<UpgradableAbility> UpgradeEvent;

    private int[] prices;
    private int level;

    private void Awake()
    {
        if (upgradeButton)
            upgradeButton.onClick.AddListener(ClickToButton);
    }

    private void ClickToButton()
    {
        if (UpgradeEvent != null)
            UpgradeEvent(this);
    }

    // На последнем уровне цена "MAX" и кнопка не нажимается.
    public void SetAbility(int[] prices, int level)
    {
        this.prices = prices;
        this.level = level;
        // prices[level] is the price of the next level. With 3 prices, levels 0–2 show prices[0],
        // prices[1] and prices[2], and level 3 shows MAX with the button disabled.
        bool isMax = level >= prices.Length;

        if (levelText)
            levelText.text = level.ToString();
        if (priceText)
            priceText.text = isMax ? "MAX" : prices[level].ToString();
        if (upgradeButton)
            upgradeButton.interactable = !isMax;
    }

    public void UpgradeAbility()
    {
        SetAbility(prices, level + 1);
    }
}
