using UnityEngine;

// Смена спрайта кнопки бега; в этом коде её ничто не вызывает.
public class ChangeButtonSprite : MonoBehaviour
{
}
