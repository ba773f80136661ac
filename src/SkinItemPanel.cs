using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Строка магазинов скинов и героев: ShopItemPanel с превью в RawImage и ключом вместо id.
/// </summary>
public class SkinItemPanel : ShopItemPanel
{
    public new RawImage itemImage;

    // Нормализованное имя (ключ словарей магазина).
    public string itemName;

    public new Action<SkinItemPanel> tapToButton;

    public void SetShopItem(ShopType type, int price, string title, string key, bool isBought, bool isChanged)
    {
        itemName = key;
        base.SetShopItem(type, price, title, -1, isBought, isChanged);
        base.tapToButton = ClickToPanel;
    }

    private void ClickToPanel(ShopItemPanel panel)
    {
        if (tapToButton != null)
            tapToButton(this);
    }
}
