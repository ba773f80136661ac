/*
 * A damageable monster. TakeDamage lowers health, clamped at zero. When health reaches zero, it
 * marks the monster dead, invokes onDead, reports the kill by monsterName to QuestController and
 * destroys the object.
 */
using System;
using UnityEngine;
using Invector;

/// <summary>
/// Монстр игры: получает урон и при нуле здоровья умирает один раз.
/// </summary>
public class EnemyBot : MonoBehaviour, vIDamageReceiver
{
    public string monsterName;
    public float health = 100f;
    public bool isDead;

    [Header("Waypoints:")]
    public vWaypointArea pathArea;
    public bool randomWaypoints;

    public Action<GameObject> onDead;

    public void TakeDamage(vDamage damage)
    {
        // isDead stops later hits from repeating the death steps.
        if (isDead)
            return;
        health = Mathf.Max(health - damage.damageValue, 0f);
        if (health > 0f)
            return;
        isDead = true;
        if (onDead != null)
            onDead(gameObject);
        if (QuestController.Instance)
            QuestController.Instance.KillMonster(monsterName);
        Destroy(gameObject);
    }
}
