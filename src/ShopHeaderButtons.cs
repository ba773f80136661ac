/*
 * Connects header button clicks to shop switching. The clicked button lights up, the others dim,
 * and setShopAction receives its shopType.
 */
using System;
using UnityEngine;

/// <summary>
/// Кнопки выбора магазина: нажатая подсвечивается, остальные гаснут.
/// </summary>
public class ShopHeaderButtons : MonoBehaviour
{
    public Action<ShopType> setShopAction;
    public ShopHeaderButton[] buttons;

    private void Awake()
    {
        // Each lambda captures its own loop button.
        foreach (var button in buttons)
            button.button.onClick.AddListener(() => SelectButton(button));
    }

    private void SelectButton(ShopHeaderButton selected)
    {
        selected.SetSpriteOn();
        if (setShopAction != null)
            setShopAction(selected.shopType);
    }
}
