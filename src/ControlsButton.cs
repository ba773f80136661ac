/*
 * Turns pointer events on a screen button into a held flag and forwards each event to its
 * subscriber. Pointer down sets active and pointer up clears it; enter and exit only forward. Each
 * action receives the event data and this button, so one handler can serve several buttons.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Экранная кнопка движения вперёд/назад: active, пока нажата; события касаний для AdditionalControls.
/// </summary>
public class ControlsButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
    public bool forward;
    public bool active;

    public Action<PointerEventData, ControlsButton> PointerDown;
    public Action<PointerEventData, ControlsButton> PointerUp;
    public Action<PointerEventData, ControlsButton> PointerEnter;
    public Action<PointerEventData, ControlsButton> PointerExit;

    public void OnPointerDown(PointerEventData eventData)
    {
        active = true;
        PointerDown?.Invoke(eventData, this);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        // Only pointer up clears active; moving the pointer off the button while it is still
        // pressed leaves active set.
        active = false;
        PointerUp?.Invoke(eventData, this);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        PointerEnter?.Invoke(eventData, this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        PointerExit?.Invoke(eventData, this);
    }
}
