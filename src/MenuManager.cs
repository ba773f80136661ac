/*
 * Switches screens by turning on only the panel whose index equals the MenuState value, and in
 * Start hands its own state methods to the shop as callbacks. A listener on the player's onDead
 * moves to WinLose and clears health potions. Revive restores health, gives the player a new
 * pickup checker, restarts the bots and returns to Game. It runs after a paid resurrection or
 * after NewRound, which first starts the quest round, stops the bots and reloads the game.
 */
using UnityEngine;
using Invector;

/// <summary>
/// Запуск и ход игры: панели экранов (по индексу MenuState), магазин, квесты, смерть игрока,
/// воскрешение и новый раунд.
/// </summary>
public class MenuManager : MonoBehaviour
{
    public static MenuManager Instance { get; private set; }

    [Header("States:")]
    public MenuState currentState, prevState;
    public GameObject[] panels;             // Панель каждого MenuState; пустые пропускаются.

    [Header("Controllers:")]
    public ShopController shopController;
    public QuestController questController;
    public GameIntreface gameInterface;
    public BotsController botsController;
    public PlayerChecker playerCheckerPrefab;   // Датчик подбора: прежний уничтожает себя при смерти игрока.

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        shopController.Initialize();
        shopController.prevPanelAction = Back;
        shopController.playAction = Play;
        shopController.openMenuAction = OpenMenu;
        shopController.continueGameAction = ContinueGame;
        vGameController.instance.currentController.onDead.AddListener(PlayerDead);
        SetState(MenuState.FirstScreen);
    }

    public void SetState(MenuState s)
    {
        // The state being left becomes prevState, so Back goes there. From FirstScreen to Shop,
        // prevState is FirstScreen. Back then sets FirstScreen and makes Shop the new prevState,
        // so a second Back toggles between the two.
        prevState = currentState;
        currentState = s;
        // panels[i] must be the panel for the MenuState whose integer value is i.
        for (int i = 0; i < panels.Length; i++)
            if (panels[i])
                panels[i].SetActive(i == (int)s);
        if (s == MenuState.Shop)
            shopController.OpenShop();
        if (s == MenuState.Quest)
            questController.OpenQuestPanel();
        gameInterface.SetGamePanel(s == MenuState.Game);
    }

    // Кнопки (Unity-кнопки не передают enum)
    public void OpenShop() { SetState(MenuState.Shop); }
    public void OpenSettings() { SetState(MenuState.Settings); }
    public void Play() { SetState(MenuState.Game); }
    public void Pause() { SetState(MenuState.Pause); }
    public void OpenQuests() { SetState(MenuState.Quest); }
    public void OpenMenu() { SetState(MenuState.FirstScreen); }
    public void Back() { SetState(prevState); }
    public void ContinueGame() { SetState(MenuState.Game); }

    // Смерть игрока: зелья здоровья теряются.
    private void PlayerDead(GameObject player)
    {
        SetState(MenuState.WinLose);
        // Array.Find gives null when no consumable's ability contains "HEALTH", so the lose panel
        // is passed 0.
        var potions = System.Array.Find(SaveManager.Instance.saveCell.Consumables, c => c.ability.Contains("HEALTH"));
        gameInterface.LosePanel.SetLosePanel(potions != null ? potions.amount : 0);
        BonusCounter.Instance.SetBonusToZero(PrizeType.HEALTH_POTION);
    }

    public void BuyRessurrrection(int price)
    {
        // BuyItem deducts and saves the gold only when there is enough. Otherwise it fires
        // noMoneyEvent and the player stays dead.
        if (MoneyController.Instance.BuyItem(price))
            Revive();
    }

    public void NewRound()
    {
        questController.StartRound();
        // The bots are stopped before the reload, and Revive starts them again.
        botsController.StopWorking();
        vGameController.instance.OnReloadGame.Invoke();
        Revive();
    }

    // Игрок снова жив и получает новый датчик подбора, цикл ботов (он кончается со смертью) перезапускается, возврат в игру.
    private void Revive()
    {
        var player = vGameController.instance.currentController;
        player.currentHealth = player.maxHealth;
        player.isDead = false;
        Instantiate(playerCheckerPrefab, player.transform);
        botsController.StartWorking();
        ContinueGame();
    }
}
