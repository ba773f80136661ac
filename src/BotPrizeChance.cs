/*
 * Drops prizes when a bot dies. It prefers a parent vCharacter's onDead event and falls back to an
 * EnemyBot's. Each prize is rolled in list order and spawned one unit above the bot. Without
 * canGiveAll, only the first successful roll spawns. The current hero's LUCK stat raises the
 * chance only for NONE-type prizes.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Invector.CharacterController;

public class BotPrizeChance : MonoBehaviour
{
    public List<BotPrize> prizesList;
    public vCharacter character;
    public EnemyBot enemyBot;

    private int prizesListCount;
    public bool canGiveAll = false;

    void Awake()
    {
        // The count is fixed here, and BotDead loops over this number rather than the live list
        // size.
        prizesListCount = prizesList.Count;
        if (prizesListCount > 0)
        {
            if (!character)
                character = GetComponentInParent<vCharacter>();

            if (character)
            {
                character.onDead.AddListener(BotDead);
            }
            else
            {
                if (!enemyBot)
                    enemyBot = GetComponentInParent<EnemyBot>();
                if (enemyBot)
                    enemyBot.onDead += BotDead;
            }
        }

    }

    void BotDead(GameObject obj)
    {

        float luck = 0f;

        if (SaveManager.Instance)
        {
            int currentHero = SaveManager.Instance.saveCell.CURRENT_HERO;
            int count = SaveManager.Instance.saveCell.Heroes[currentHero].stats.Count;

            for (int i = 0; i < count; i++)
            {
                if (SaveManager.Instance.saveCell.Heroes[currentHero].stats[i].name.Equals("LUCK"))
                {
                    // Each LUCK level adds 0.05, so level 4 gives 0.2.
                    luck = SaveManager.Instance.saveCell.Heroes[currentHero].stats[i].level * 0.05f;
                    break;
                }
            }
        }

        if (character)
        {
            // Unsubscribing makes one bot drop its prizes only once, even if its death event fires
            // again.
            character.onDead.RemoveListener(BotDead);
        }
        else if (enemyBot)
        {
            enemyBot.onDead -= BotDead;
        }

        for (int i = 0; i < prizesListCount; i++)
        {
            var prize = prizesList[i];
            if (prize.Prefab == null)
                continue;

            float additLuck = prizesList[i].type != PrizeType.NONE ? 0f : luck;
            
            // The float Random.Range includes both ends. With chance 0.3 and luck 0.2 the
            // threshold is 0.5, so about half the rolls succeed. Once chance plus luck reaches 1,
            // the roll always succeeds.
            if (Random.Range(0f, 1f) >= 1f - prizesList[i].chance - additLuck)
            {
                Vector3 position = (!character ? enemyBot.transform.position : character.transform.position) + Vector3.up;
                GameObject go = Object.Instantiate(prize.Prefab, position, prizesList[i].Prefab.transform.rotation);

                switch (prizesList[i].type)
                {
                    case PrizeType.GOLD:
                        var bonus = go.GetComponent<Bonus>();
                        if (bonus)
                        {
                            // The integer Random.Range excludes its maximum, hence the +1. For min
                            // 5 and max 10 this yields 5 through 10, and SetValue lifts anything
                            // below 1 to 1.
                            bonus.SetValue(Random.Range(prizesList[i].minValue, prizesList[i].maxValue + 1));
                        }
                        break;
                    case PrizeType.HEALTH_POTION:
						
						
                        break;
                }
                if (!canGiveAll)
                    break;
            }
        }
    }

}
