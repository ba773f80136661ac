using System;
using UnityEngine;

/// <summary>
/// Золото игрока, хранится в saveCell.MONEY. Каждое изменение сообщается addMoneyEvent и сохраняется.
/// </summary>
public class MoneyController : MonoBehaviour
{
    public static MoneyController Instance { get; private set; }

    public Action<int> addMoneyEvent;
    public Action noMoneyEvent;

    private void Awake()
    {
        Instance = this;
    }

    public void AddMoney(int money)
    {
        SaveManager.Instance.saveCell.MONEY += money;
        if (addMoneyEvent != null)
            addMoneyEvent(SaveManager.Instance.saveCell.MONEY);
        SaveManager.Instance.SaveData();
    }

    // false и noMoneyEvent, если золота не хватает.
    public bool BuyItem(int price)
    {
        if (SaveManager.Instance.saveCell.MONEY < price)
        {
            if (noMoneyEvent != null)
                noMoneyEvent();
            return false;
        }

        AddMoney(-price);
        return true;
    }
}
