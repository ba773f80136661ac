/*
 * Wraps the Invector vThirdPersonController for health. Each frame, Update sends health and
 * stamina to the HUD as 0–1 ratios. The heal methods raise currentHealth without going past
 * maxHealth.
 */
using UnityEngine;
using Invector.CharacterController;

/// <summary>
/// Здоровье игрока: лечение и полосы здоровья и выносливости на HUD.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController Instance { get; private set; }

    [Header("Player:")]
    public vThirdPersonController personController;

    private void Awake()
    {
        Instance = this;
    }

    private void Update()
    {
        // If either the controller or the HUD is missing, the HUD update is skipped for that
        // frame.
        if (personController && GameIntreface.Instance)
            GameIntreface.Instance.SetHealthAndStamina(personController.currentHealth / personController.maxHealth,
                personController.currentStamina / personController.maxStamina);
    }

    // Жив и ранен.
    public bool CheckPlayerHealthLevel()
    {
        return !personController.isDead && personController.currentHealth < personController.maxHealth;
    }

    public void AddHealthInUnits(float units)
    {
        // Example: 80 of 100 health plus 30 units gives 100, not 110.
        personController.currentHealth = Mathf.Min(personController.currentHealth + units, personController.maxHealth);
    }

    // rate: доля maxHealth от 0 до 1.
    public void AddHealthPercentage(float rate)
    {
        // Example: rate 0.25 with maxHealth 200 heals 50 units, capped as above.
        AddHealthInUnits(rate * personController.maxHealth);
    }
}
