/*
 * Base class for shops. Subclasses must supply Init. OpenShop and CloseShop show or hide shopPanel
 * when it is set, so an override that skips the base call leaves the panel as it was.
 */
using System;
using UnityEngine;

/// <summary>
/// Базовый класс магазина. ShopController вызывает Init один раз, затем OpenShop/CloseShop.
/// </summary>
public abstract class Shop : MonoBehaviour
{
    public ShopType shopType;
    public ShopPanelMode panelMode;
    public string sheetName;

    [Header("Panel:")]
    public GameObject shopPanel;

    public Action<string> ChangeItemNameAction;
    public Action<int> ChangeItemAction;

    public abstract void Init();

    public virtual void OpenShop()
    {
        if (shopPanel)
            shopPanel.SetActive(true);
    }

    public virtual void CloseShop()
    {
        if (shopPanel)
            shopPanel.SetActive(false);
    }
}
