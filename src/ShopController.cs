/*
 * Switches between several Shop panels. Initialize must run before OpenShop: it calls Init on each
 * shop and keys the shops by shopType. OpenShop checks MenuManager's previous state to tell
 * whether the shop was opened from the game or from the menu. It hides the header buttons of shops
 * limited to the other context, toggles the game and lower panel buttons, and opens the first
 * header button's shop. SetCurrentShop, also reached from the header buttons through
 * setShopAction, opens one shop and closes every other. The remaining methods pass button clicks
 * on to actions or add reward money through MoneyController.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopController : MonoBehaviour {
    public ShopHeaderButtons shopButtons;                                           // Кнопки выбора магазина.
    public Shop[] shops;                                                            // Все магазины.
    private Shop currentShop;                                                       // Текущий магазин.
    public System.Action<ShopItemPanel> setItemAction;                                // Действие, когда игрок выбрал элемент.
    public System.Action prevPanelAction;                                           // Действие для назад.
    public System.Action playAction;                                                // Действие для кнопки игры.
    public System.Action openMenuAction;                                            // Вернуться в меню.
    public System.Action continueGameAction;                                        // Вернуться в игру.
    public Dictionary<ShopType, Shop> shopsDictionary = new Dictionary<ShopType, Shop>();                // Магазины.
    private bool isInited = false;
    public GameObject[] DownPanelButtons;
    public GameObject[] GamePanelButtons;
    public GameObject noMoneyPanel;

    private void Awake()
    {
        if (shopButtons)
            shopButtons.setShopAction += SetCurrentShop;
    }

    // Инициализация
    public void Initialize()
    {
        // The flag stops a second call from running Init again and from adding the same keys,
        // which would make Dictionary.Add throw.
        if (!isInited)
        {
            if (shops.Length > 0)
            {
                for (int i = 0; i < shops.Length; i ++)
                {
                    shops[i].Init();
                    // Two shops with the same shopType would also throw here.
                    shopsDictionary.Add(shops[i].shopType, shops[i]);
                }
            }
        
            // Подписываемся на кнопки выбора магазина.
            // Awake may have subscribed already; the handler is kept once.
            if (shopButtons)
            {
                shopButtons.setShopAction -= SetCurrentShop;
                shopButtons.setShopAction += SetCurrentShop;
            }

            isInited = true;
        }

    }

    public void OpenShop()
    {
        bool isGamePanel = false;
        int buttonsCount = shopButtons.buttons.Length;

        if (MenuManager.Instance)
        {
            // Without a MenuManager instance, isGamePanel stays false and the header buttons keep
            // their visibility, so the menu layout is used.
            isGamePanel = MenuManager.Instance.prevState == MenuState.Game;

            for ( int j = 0; j < buttonsCount; j ++)
            {
                // OnlyGame shops are hidden in the menu, and OnlyMenu shops are hidden in game.
                bool isHidden = false;

            
                // A button whose shop type is not registered stays visible.
                if ( shopsDictionary.ContainsKey( shopButtons.buttons[j].shopType ) )
                {
                    ShopPanelMode panelMode = shopsDictionary[shopButtons.buttons[j].shopType].panelMode;
                    if ((panelMode == ShopPanelMode.OnlyGame && !isGamePanel) || (panelMode == ShopPanelMode.OnlyMenu && isGamePanel))
                        isHidden = true;
                }
                shopButtons.buttons[j].gameObject.SetActive(!isHidden);
            }
        }
        
        for (int j = 0; j < GamePanelButtons.Length; j ++)
        {
            GamePanelButtons[j].SetActive( isGamePanel );
        }

        for (int j = 0; j < DownPanelButtons.Length; j++)
        {
            DownPanelButtons[j].SetActive(!isGamePanel);
        }

        // Установить картинку первой кнопки
        if (shopButtons && buttonsCount > 0)
        {
            shopButtons.buttons[0].SetSpriteOn();
            SetCurrentShop( shopButtons.buttons[0].shopType );
        }
    }

    // Задать текущий магазин
    private void SetCurrentShop( ShopType type )
    {
        // An unknown type is ignored and currentShop keeps its previous value.
        if (shopsDictionary.Count > 0 && shopsDictionary.ContainsKey(type))
        {
            currentShop = shopsDictionary[type];
            currentShop.OpenShop();
            // Shops are closed by comparing types, so only the chosen shop stays open.
            foreach( Shop shop in shopsDictionary.Values )
            {
                if ( shop.shopType != type )
                {
                    shop.CloseShop();
                }
            }
        }
    }

    private void Start()
    {
        if (MoneyController.Instance)
            MoneyController.Instance.noMoneyEvent += OpenNoMoneyPanel;
    }

    // Кнопки

	// Назад
	public void PrevButtonClick(){
		// Each click handler runs its action only if one is set, and an unset action makes the
		// button do nothing.
		if( prevPanelAction != null )
			prevPanelAction();
	}

	// Играть
	public void PlayButtonClick(){
		if( playAction != null )
			playAction();
	}
    // В главное меню
    public void OpenMenuButtonClick()
    {
        if (openMenuAction != null)
            openMenuAction();
    }

    // Назад в игру
    public void ContinueButtonClick()
    {
        if (continueGameAction != null)
            continueGameAction();
    }

    /// <summary>
    /// Unlike OpenNoMoneyPanel, which only opens the panel on MoneyController's noMoneyEvent, this
    /// can both show and hide it.
    /// </summary>
    public void SetActiveNoMoneyPanel( bool isActive )
    {
        if (noMoneyPanel)
            noMoneyPanel.SetActive(isActive);
    }

    private void OpenNoMoneyPanel()
    {
        if (noMoneyPanel)
            noMoneyPanel.SetActive(true);
    }

    public void GetRewardFreeMoney()
    {
        if (MoneyController.Instance)
        {
            // The amount comes from GBNHZinit.GetDelay("reward1", false). The (int) cast drops any
            // fractional part, so 49.9 would give 49.
            MoneyController.Instance.AddMoney((int)GBNHZinit.GetDelay("reward1", false));
            // The event is logged only when money was actually added.
            if (LANRIDORFlurry.Instance)
                LANRIDORFlurry.Instance.pSetEventStr("Gold Earned Shop");
        }
    }

    public void GetRewardNoMoneyPanel()
    {
        if (MoneyController.Instance)
        {
            // The no-money panel closes only after money is granted, so without MoneyController it
            // stays open.
            MoneyController.Instance.AddMoney((int)GBNHZinit.GetDelay("reward2", false));
            if (noMoneyPanel)
                noMoneyPanel.SetActive(false);
            if (LANRIDORFlurry.Instance)
                LANRIDORFlurry.Instance.pSetEventStr("Reward NoMoney Shop Earned");
        }
    }
}
