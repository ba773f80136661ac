using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene-wide game-screen UI. Instance stays null until this Awake runs, and a second copy would
/// overwrite it.
/// </summary>
public class GameIntreface : MonoBehaviour
{
    #region Health And Mana:

    /// <summary>
    /// Text для отображения золота игрока:
    /// </summary>
    public Text MoneyText;

    /// <summary>
    /// Картинка для ХП:
    /// </summary>
    public Image HealthSlider;

    /// <summary>
    /// Картинка для выносливости
    /// </summary>
    public Image StaminaSlider;


    /// <summary>
    /// Text для обозначения количества зелий:
    /// </summary>
    public Text HealthPotionText;

    /// <summary>
    /// Текст для отображения игрового события:
    /// </summary>
    public Text EventText;

    #endregion

    [Header("Input buttons:")]
    /// <summary>
    /// Кнопка быстрого восполнения ХП
    /// </summary>
    public Button HealthPotionButton;

    /// <summary>
    /// Иконка для зелий здоровья:
    /// </summary>
    public Image HealthPotionIcon;

    /// <summary>
    /// Иконки для зелий:
    /// </summary>
    public Sprite[] HealthPotionSprites;

    /// <summary>
    /// Кнопка для атаки:
    /// </summary>
    public Button AttackButton;

    /// <summary>
    /// Кнопка для Защиты
    /// </summary>
    public Button DefenseButton;

    /// <summary>
    /// Кнопка для Бега
    /// </summary>
    public Button RunButton;

    /// <summary>
    /// Кнопка для концентрации
    /// </summary>
    public Button FocusButton;

    [Header("Sensivity:")]
    public Slider SensitivitySlider;

    public Button SensitivityButton;

    /// <summary>
    /// Ссылка на свой компонент смены спрайта для кнопки Run
    /// </summary>
    [HideInInspector]
    public ChangeButtonSprite runButtonChange;

    Coroutine eventTextCoroutine;

    [Header("Game panel:")]
    public GameObject GamePanel;
    public WinLosePanel LosePanel;
    public static GameIntreface Instance { get; private set; }
    void Awake()
    {
        GameIntreface.Instance = this;
        // Both bars start full (fillAmount 1) before gameplay sends any real value.
        SetHealth(1f);
        SetStamina(1f);

        if (RunButton)
        {
            runButtonChange = RunButton.GetComponent<ChangeButtonSprite>();
        } 
    }

    void Start()
    {
        if (MoneyController.Instance && MoneyText)
        {
            // If MoneyController.Instance or MoneyText is missing at Start, the gold label is
            // never updated.
            MoneyController.Instance.addMoneyEvent += SetMoney;
        }

        SetParamsForUI();
    }

    void SetParamsForUI()
    {

        if (EventText)
        {
            EventText.text = string.Empty;
        }

        if (SaveManager.Instance != null && SaveManager.Instance.saveCell != null)
        {
            if (MoneyText)
                SetMoney(SaveManager.Instance.saveCell.MONEY);
        }
    }


    #region EventFunction:
    public void SetEventText(string text, float time)
    {
        if (EventText)
        {
            EventText.text = text;
            // Stop the running timer first. Otherwise message A shown for 5 s, then B at 4 s for 3
            // s, would be cleared by A's timer at 5 s.
            if (eventTextCoroutine != null)
            {
                StopCoroutine(eventTextCoroutine);
                eventTextCoroutine = null;
            }
            eventTextCoroutine = StartCoroutine(ViewEventText(time));
        }
    }

    /// <summary>
    /// WaitForSeconds uses scaled time, so with timeScale 0 the message stays on screen.
    /// </summary>
    IEnumerator ViewEventText(float time)
    {
        yield return new WaitForSeconds(time);
        EventText.text = string.Empty;
    }
    #endregion


    #region Game:
    public void SetGamePanel(bool isActive)
    {
        if (this.GamePanel)
        {
            this.GamePanel.SetActive(isActive);
        }
    }
    #endregion
    #region Money:
    private void SetMoney(int money)
    {
        MoneyText.text = money.ToString();
    }
    #endregion

    #region HealthAndMana:
    /// <summary>
    /// Назначает игроку здоровье и выносливость по входному параметру <param name="rateHealth"/>, <param name="rateStamina"/>
    /// </summary>
    public void SetHealthAndStamina(float rateHealth, float rateStamina)
    {
        // Rates are fractions of the maximum (30 of 120 HP is 0.25). Image.fillAmount clamps them
        // to 0..1.
        if (HealthSlider)
        {
            HealthSlider.fillAmount = rateHealth;
        }
        if (StaminaSlider)
        {
            StaminaSlider.fillAmount = rateStamina;
        }
    }


    /// <summary>
    /// Назначает игроку здоровье, по входному параметру <param name="rate"/>
    /// </summary>
    public void SetHealth(float rate)
    {
        if (HealthSlider)
        {
            HealthSlider.fillAmount = rate;
        }
    }

    /// <summary>
    /// Назначает игроку стамину, по входному параметру <param name="rate"/>
    /// </summary>
    public void SetStamina(float rate)
    {
        if (StaminaSlider)
        {
            StaminaSlider.fillAmount = rate;
        }
    }

    /// <summary>
    /// Назначает зелье здоровья
    /// </summary>
    public void SetHealthPotion(int number)
    {
        if (HealthPotionText)
        {
            HealthPotionText.text = number.ToString();
        }

        if (HealthPotionButton)
        {
            // Zero or a negative count disables the button.
            HealthPotionButton.interactable = (number > 0);

            // Sprite 0 means potions left and sprite 1 means none. The icon is left unchanged
            // unless exactly two sprites are assigned.
            if (HealthPotionIcon && HealthPotionSprites.Length == 2)
            {
                HealthPotionIcon.sprite = (number <= 0) ? HealthPotionSprites[1] : HealthPotionSprites[0];
            }
        }
    }

    /// <summary>
    /// Включить или отключить кнопку для атаки
    /// </summary>
    public void SetAttackButtonActive(bool isActive)
    {
        if (AttackButton)
        {
            AttackButton.interactable = isActive;
        }
    }

    #endregion
}
