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

    public void SetSpriteOn()
    {
        SetSprite(spriteOn);
    }

    public void SetSpriteOff()
    {
        SetSprite(spriteOff);
    }

    private void SetSprite(Sprite sprite)
    {
        if (button.image)
            button.image.sprite = sprite;
    }
}
