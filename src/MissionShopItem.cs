/*
 * Shows one mission in the shop, with its price until it is bought and the text "START" after
 * that, when the gold icon is also hidden. SetShopItem stores the id, name, price and bought flag
 * and draws them, and SetBoughted switches an item to the bought state. OnEnable redraws the price
 * text from the stored missionPrice and isBought each time the item is enabled. Clicks on child
 * buttons that are active at Awake pass this item to tapToButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionShopItem : MonoBehaviour {
    [HideInInspector] public string itemName = string.Empty;
    /// <summary>
    /// Stays -1 until SetShopItem gives the item an id.
    /// </summary>
    [HideInInspector] public int itemID = -1;
    [HideInInspector] public int missionPrice;
    public Image itemImage;
    public Text PriceText;
    public Text ItemNameText;
    public Button PriceButton;
    LANRIDORTextLocalizator textLocalizator;
    private Image buttonBackImage; 
    private Button[] buttons;
    
    public System.Action<MissionShopItem> tapToButton;
    private bool isBought;
    private bool isChanged;
    public GameObject GoldImage;
    public bool IsBought { get { return isBought; } }

    private void Awake()
    {
        // Поиск кнопок
        buttons = GetComponentsInChildren<Button>();
        if (PriceButton)
            buttonBackImage = PriceButton.image;

        // Включить у всех кольбэки
        if (buttons.Length > 0)
        {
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
        // Uses the stored state, so the text still matches after SetBoughted or SetShopItem ran
        // while the item was disabled.
        if (PriceText)
            PriceText.text = !isBought ? missionPrice.ToString() : "START";
    }

    // Выбор предмета.
    private void ClickToButton()
    {
        if (tapToButton != null)
            tapToButton(this);
    }

    public void SetBoughted()
    {
        isBought = true;
        if (PriceText)
            PriceText.text = "START";
        if (GoldImage)
            GoldImage.SetActive(!isBought);
    }

    public void SetShopItem(int price, string headerText, int id, bool bought = false, Sprite sprite = null)
    {
        itemID = id;
        itemName = headerText;
        isBought = bought;
        missionPrice = price;

        if (PriceText)
            PriceText.text = !isBought ? price.ToString() : "START";
        if (ItemNameText)
            ItemNameText.text = headerText.ToString();
        if (GoldImage)
            GoldImage.SetActive(!isBought);

        if (itemImage)
        {
            itemImage.sprite = sprite;
            // A null sprite hides the image.
            itemImage.gameObject.SetActive(itemImage.sprite != null);
        }
    }
}
