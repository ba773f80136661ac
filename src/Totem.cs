/*
 * One totem row. A click on buyButton reports TotemName through buyTotemAction, and callers set
 * the active mark and the fill of amountImage. Each UI part is optional and is skipped when
 * unassigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Тотем в магазине: кнопка покупки, отметка активности и полоска оставшегося времени.
/// </summary>
public class Totem : MonoBehaviour
{
    public string TotemName;

    [Header("UI:")]
    public Button buyButton;
    public GameObject activeObject;
    public Image amountImage;

    public Action<string> buyTotemAction;

    private void Awake()
    {
        if (buyButton)
            buyButton.onClick.AddListener(ClickToButton);
    }

    private void ClickToButton()
    {
        if (buyTotemAction != null)
            buyTotemAction(TotemName);
    }

    public void InitTotem(bool isActive)
    {
        SetActiveTotem(isActive);
    }

    public void SetActiveTotem(bool isActive)
    {
        if (activeObject)
            activeObject.SetActive(isActive);
    }

    // amount от 0 до 1
    public void SetAmount(float amount)
    {
        // Unity clamps Image.fillAmount to 0–1, so 0.5 shows half the bar and 1.5 shows a full
        // one.
        if (amountImage)
            amountImage.fillAmount = amount;
    }
}
