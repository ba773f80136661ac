/*
 * Drives one shop panel. While the item is unbought, the panel shows its price and a gold icon;
 * once bought, it shows an EQUIP or IN HAND label with the matching button sprite. Clicks on the
 * panel's child buttons are forwarded to tapToButton with the panel itself, and OnEnable reapplies
 * the equipped state of bought items after reactivation.
 */
using System;
using LANRIDOR;
using UnityEngine;
using UnityEngine.UI;

public class ShopItemPanel : MonoBehaviour
{
    [HideInInspector]
    public int itemID = -1;

    public Image itemImage;
    public RawImage rawImage;

    public Text PriceText;
    public Text ItemNameText;

    public Button PriceButton;

    private LANRIDORTextLocalizator textLocalizator;

    public Bar damageBar;
    public Bar mobilityBar;

    private Image buttonBackImage;

    private Button[] buttons;

    [Header("Sprites for buttons:")]
    public Sprite changedSprite;
    public Sprite standartSprite;
    public Sprite boughtedSprite;

    public GameObject ChangedSprite;
    public GameObject GoldImage;

    [HideInInspector]
    public ShopType shopType;
    private bool isBought;
    private bool isChanged;

    public Action<ShopItemPanel> tapToButton;

    void Awake()
    {
        buttons = GetComponentsInChildren<Button>();

        if (PriceButton)
        {
            buttonBackImage = PriceButton.image;
        }

        // Only buttons active at Awake get the click listener; buttons activated later do not
        // forward clicks.
        if (buttons.Length > 0)
        {
            foreach (Button button in buttons)
            {
                if (button.gameObject.activeSelf)
                {
                    button.onClick.AddListener(ClickToButton);
                }
            }
        }

        if (ChangedSprite)
        {
            ChangedSprite.SetActive(false);
        }

        if (ItemNameText && !textLocalizator)
        {
            textLocalizator = ItemNameText.GetComponent<LANRIDORTextLocalizator>();
        }
    }

    void OnEnable()
    {
        if (isBought)
        {
            SetChanged(isChanged);
        }
    }

    private void ClickToButton()
    {
        if (tapToButton != null)
        {
            tapToButton(this);
        }
    }

    /// <summary>
    /// Changed means equipped: the label reads IN HAND and changedSprite is used, otherwise EQUIP
    /// and boughtedSprite. When the item is changed but changedSprite is unset, boughtedSprite is
    /// used too. Label and sprite change only when PriceText exists.
    /// </summary>
    public void SetChanged(bool changed)
    {
        if (GoldImage)
        {
            GoldImage.SetActive(false);
        }

        isChanged = changed;

        if (PriceText)
        {
            PriceText.text = !changed ? "EQUIP" : "IN HAND";

            if (buttonBackImage)
            {
                if (changed && changedSprite)
                {
                    buttonBackImage.sprite = changedSprite;
                }
                else if (boughtedSprite)
                {
                    buttonBackImage.sprite = boughtedSprite;
                }
            }
        }

        if (ChangedSprite)
        {
            ChangedSprite.SetActive(changed);
        }
    }

    /// <summary>
    /// A bought item goes through SetChanged with isChanged; an unbought one shows its price and
    /// standartSprite. In both cases the gold image ends up shown only for unbought items.
    /// </summary>
    public void SetShopItem(ShopType type, int price, string headerText, int id, bool bought = false, bool isChanged = false)
    {
        itemID = id;
        shopType = type;
        isBought = bought;
        if (PriceText)
        {
            if (isBought)
            {
                SetChanged(isChanged);
            }
            else
            {
                PriceText.text = price.ToString();
                if (buttonBackImage && standartSprite)
                {
                    buttonBackImage.sprite = standartSprite;
                }
            }
        }
        if (ItemNameText)
        {
            ItemNameText.text = headerText.ToString();
        }
        if (GoldImage)
        {
            GoldImage.SetActive(!isBought);
        }
        if (itemImage)
        {
            itemImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Each bar is initialized before its fill is set.
    /// </summary>
    public void SetBars(int fillDamage, int fillMobility)
    {
        if (damageBar)
        {
            damageBar.Initialize();
            damageBar.Fill = fillDamage;
        }
        if (mobilityBar)
        {
            mobilityBar.Initialize();
            mobilityBar.Fill = fillMobility;
        }
    }
}
