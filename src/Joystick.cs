using UnityEngine;

/// <summary>
/// Экранный джойстик; чувствительность задаёт MeleeCombatInput.
/// </summary>
public class Joystick : MonoBehaviour
{
    public float sensitivity = 0.5f;
}
