using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Описание панели проигрыша и выигрыша
/// </summary>
public class WinLosePanel : MonoBehaviour
{
    #region Lose Panel:
    /// <summary>
    /// Текст с количеством потерянных зелий здоровья
    /// </summary>
    public Text HealthPotionText;

    /// <summary>
    /// Текст с количеством потерянного золота
    /// </summary>
    public Text MoneyText;

    /// <summary>
    /// Кнопка для просмотра рекламы
    /// </summary>
    public Button ButtonAds;

    /// <summary>
    /// Кнопка для покупки воскрешения
    /// </summary>
    public Button ButtonAmazon;

    /// <summary>
    /// Текст с ценой воскрешения
    /// </summary>
    public Text AmazonPriceText;
    #endregion

    public TotemShop TotemShopController;

    /// <summary>
    /// Losses show with a minus sign (money 150 gives "-150"), and zero or negative shows "0". Each
    /// call shows the ads button and hides the purchase button.
    /// </summary>
    public void SetLosePanel(int healthPotion = 0, int money = 0)
    {
        if (HealthPotionText)
        {
            HealthPotionText.gameObject.SetActive(true);
            HealthPotionText.text = (healthPotion <= 0) ? "0" : "-" + healthPotion;
        }

        if (MoneyText)
        {
            MoneyText.gameObject.SetActive(true);
            MoneyText.text = (money <= 0) ? "0" : "-" + money;
        }

        if (ButtonAds)
        {
            ButtonAds.gameObject.SetActive(true);
        }

        if (ButtonAmazon)
        {
            ButtonAmazon.gameObject.SetActive(false);
        }

        // The price is written only if the shop has a "RESSURRECTION" entry. "#0" rounds to a
        // whole number, so 4.6 shows "5".
        if (AmazonPriceText && TotemShopController && TotemShopController.totemsDict.ContainsKey("RESSURRECTION"))
        {
            AmazonPriceText.text = TotemShopController.totemsDict["RESSURRECTION"].amazon.ToString("#0");
        }
    }


    public void BuyRessurrection()
    {
        if (LANRIDORFlurry.Instance)
        {
            // This event is sent before the checks below, so it fires even when no purchase
            // request follows.
            LANRIDORFlurry.Instance.pSetEventStr("Earn Gold Ressurection");
        }

        if (MenuManager.Instance && TotemShopController && TotemShopController.totemsDict.ContainsKey("RESSURRECTION"))
        {
            // The int cast drops the fraction, so 4.6 becomes 4.
            MenuManager.Instance.BuyRessurrrection((int)TotemShopController.totemsDict["RESSURRECTION"].amazon);
        }
    }
}
