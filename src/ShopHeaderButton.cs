using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Кнопка магазина в шапке. Спрайт включённой/выключенной кнопки ставится на картинку Button.
/// </summary>
public class ShopHeaderButton : MonoBehaviour
{
    public ShopType shopType;

    [Header("Sprites:")]
    public Sprite spriteOn;
    public Sprite spriteOff;

    public Button button { get { return GetComponent<Button>(); } }

    // Горит только эта кнопка, остальные кнопки шапки гаснут.
    public void SetSpriteOn()
    {
        foreach (var other in GetComponentInParent<ShopHeaderButtons>().buttons)
            other.SetSprite(other == this ? spriteOn : other.spriteOff);
    }

    private void SetSprite(Sprite sprite)
    {
        if (button.image)
            button.image.sprite = sprite;
    }
}
