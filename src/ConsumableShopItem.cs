/*
 * Fills one shop entry for a consumable with its price, header text, optional picture, currency
 * icon and an amount shown as text and on a bar. Awake hooks the child buttons to ClickToButton,
 * which passes this item to tapToButton, so a listener reads the itemName and price that
 * SetShopItem last stored. SetAmountBar sets the bar's maximum and shows it only when that maximum
 * is positive. SetBar then fills the bar, and shows it again if it was hidden while its maximum is
 * positive.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConsumableShopItem : MonoBehaviour {
    [HideInInspector] public string itemName = string.Empty;
    [HideInInspector] public int maxBar;
    [HideInInspector] public int price;
    public Image ItemImage;
    public Text PriceText;
    public Text ItemNameText;
    public Button PriceButton;
    LANRIDORTextLocalizator textLocalizator;
    public Bar amountBar;
    public Text amountText;
    
    private Button[] buttons;

    public System.Action<ConsumableShopItem> tapToButton;

    public Image GoldImage;

    private void Awake()
    {
                 // Поиск кнопок
        buttons = GetComponentsInChildren<Button>();

        // Включить у всех кольбэки
        if (buttons.Length > 0)
        {
            // Only buttons whose own GameObject is active when Awake runs get the listener, so a
            // button switched on later never reports a click.
            foreach (Button btn in buttons)
            {
                if (btn.gameObject.activeSelf)
                {
                    btn.onClick.AddListener(ClickToButton);
                }
            }
        }
        if (ItemNameText && !textLocalizator)
            textLocalizator = ItemNameText.GetComponent<LANRIDORTextLocalizator>();
    }

    private void OnEnable()
    {
    }

    // Выбор предмета.
    private void ClickToButton()
    {
        // With no subscriber a click does nothing.
        if (tapToButton != null)
            tapToButton(this);
    }

    public void SetShopItem(int itemPrice, string headerText, Sprite itemSprite = null)
    {
        itemName = headerText;
        price = itemPrice;

        if (PriceText)
            PriceText.text = itemPrice.ToString();
        if (ItemNameText)
            ItemNameText.text = headerText.ToString();

        if (ItemImage)
        {
            // A null sprite hides the image instead of showing an empty one.
            if (itemSprite)
            {
                ItemImage.gameObject.SetActive(true);
                ItemImage.sprite = itemSprite;
            }
            else
            {
                ItemImage.gameObject.SetActive(false);
            }
        }
    }

    public void SetAmount(int amount, int maxAmount = 0)
    {
        if (amountText)
        {
            
            // For example, amount 3 with maxAmount 10 shows "3/10", while a maxAmount of 0 or less
            // shows just "3".
            amountText.text = amount + ( maxAmount <= 0 ? string.Empty : "/" + maxAmount );
        }

        if (amountBar)
        {
            amountBar.Initialize();
            if (maxAmount > 0)
            {
                amountBar.MaxValue = maxAmount;
                amountBar.Fill = amount;
            }
            else
            {
                // Without a positive maximum the bar is zeroed and the amount is shown only as
                // text.
                amountBar.MaxValue = 0;
                amountBar.Fill = 0;
            }
        }
    }

    public void SetValutIcon( Sprite valutIcon )
    {
        if (GoldImage)
        {
            // A null icon hides the currency image.
            GoldImage.gameObject.SetActive(valutIcon != null);
            GoldImage.sprite = valutIcon;
        }
    }

    public void SetAmountBar( int maxValue )
    {
        if (amountBar)
        {
            amountBar.Initialize();
            amountBar.MaxValue = maxValue;
            amountBar.gameObject.SetActive( maxValue > 0 );
        }
    }

    public void SetBar( int fillAmount )
    {
        if (amountBar)
        {
            // A bar that SetAmountBar hid with a maximum of 0 stays hidden here until a positive
            // MaxValue is set.
            if (!amountBar.gameObject.activeSelf && amountBar.MaxValue > 0)
                amountBar.gameObject.SetActive(true);
            amountBar.Fill = fillAmount;
        }
    }
}
