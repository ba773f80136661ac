using UnityEngine;
using Invector.CharacterController;

/// <summary>
/// Статы бота из таблиц: здоровье (vCharacter или EnemyBot на этом же объекте) и атаки.
/// </summary>
public class BotStatManager : MonoBehaviour
{
    [Header("Attacks:")]
    public float[] damages;
    public float[] staminas;

    public void SetStats(float health, float[] damages, float[] staminas)
    {
        this.damages = damages;
        this.staminas = staminas;
        var character = GetComponent<vCharacter>();
        if (character)
            character.maxHealth = character.currentHealth = health;
        var bot = GetComponent<EnemyBot>();
        if (bot)
            bot.health = health;
    }
}
