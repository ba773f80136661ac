/*
 * Keeps regular enemies around the player and spawns bosses from time to time, with stats chosen
 * by the quest's boss kill count. Awake works out squared spawn distances and collects spawn
 * points. StartWorking runs two seconds later, or when called from elsewhere; it applies overrides
 * from BotsStatsLoader and starts two coroutines. CheckBots runs every second: it prunes dead
 * enemies, moves stragglers back into a ring around the player and tops up the population.
 * CheckBosses rolls for a boss after a timer. Both loops end once player health reaches zero, and
 * StopWorking stops them and destroys everything spawned.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Invector;
using Invector.CharacterController;
using Random = UnityEngine.Random;

public class BotsController : MonoBehaviour
{
    /// <summary>
    /// Period of the boss loop in seconds. yiBosses copies it when fields are initialised, so a
    /// later change alters only the timer decrement in CheckBosses, not the wait itself.
    /// </summary>
    public static float timerForBoss = 2f;
    public GameIntreface gameInterface;
    public QuestController questController;

    private BotsStatsLoader statsLoader;

    [Header("Bots:")]
    public vCharacter[] botsPrefabs;
    public EnemyBot[] monstersPrefabs;

    [Header("Bosses:")]
    public GameObject[] bossesPrefabs;

    private List<vWaypoint> waypoints;
    /// <summary>
    /// Enemies spawned by CheckBots. Entries that are destroyed or dead are pruned at the start of
    /// each tick.
    /// </summary>
    private List<v_AIController> botsList = new List<v_AIController>();
    private List<EnemyBot> monstersList = new List<EnemyBot>();

    /// <summary>
    /// The current boss lives in one of these two fields, depending on whether its prefab has a
    /// v_AIController or only an EnemyBot.
    /// </summary>
    private v_AIController bossController;
    private EnemyBot bossMonster;
    private BossNameUI bossNameUI;

    [Header("Bots numbers:"), Range(1f, 20f)]
    public int maxBotsNumber;
    /// <summary>
    /// Distances are kept squared so that they can be compared with squared magnitudes without
    /// square roots.
    /// </summary>
    private float sqrMinBotDistance;

    [Header("Distance parameters:"), Range(15f, 75f)]
    public float minBotDistance = 15f;
    [Range(20f, 200f)]
    public float maxBotDistance = 20f;
    /// <summary>
    /// Squared outer radius of the spawn ring. The default of 50 is always replaced in Awake.
    /// </summary>
    private float sqrMaxBotDistance = 50f;

    [Header("Waypoint area:")]
    public vWaypointArea waypointArea;
    private int layerEnemy;

    public bool usePoints;
    public Transform mobsPointsTransform;
    private List<Transform> mobsPoints;

    [Header("Player transform:")]
    public Transform playerTransform;
    private vThirdPersonController playerController;

    [Header("Bosses points:")]
    public Transform bossPointsTransform;
    private List<Transform> bossesPoints;
    /// <summary>
    /// Offsets tried in order around a spawn point, each one unit up: first the point itself, then
    /// 2 units along +X, -X, +Z and -Z.
    /// </summary>
    private readonly Vector3[] shiftVectors = new Vector3[] {Vector3.up,
                                                        Vector3.right*2+Vector3.up,
                                                        Vector3.right*-2+Vector3.up,
                                                        Vector3.forward*2+Vector3.up,
                                                        Vector3.forward*-2+Vector3.up
                                                        };
    /// <summary>
    /// Cached waits: yi paces CheckBots, yiBosses paces CheckBosses, and yiPause is not used in
    /// this file.
    /// </summary>
    private YieldInstruction yi = new WaitForSeconds(1f);
    private YieldInstruction yiPause = new WaitForSeconds(0.5f);
    private YieldInstruction yiBosses = new WaitForSeconds(timerForBoss);

    private Coroutine botsCoroutine, bossCoroutine;

    public KillsCounter killsCounter;

    [Header("Create bot effect:")]
    public Transform SpawnEffect;

    private void Awake()
    {
        layerEnemy = LayerMask.NameToLayer("Enemy");

        statsLoader = BotsStatsLoader.Instance;

        // With min 15 and max 20, the ring runs from 225 to 400 squared. If max is not above min,
        // the outer radius becomes twice the inner one, so min 15 gives 225 to 900.
        sqrMinBotDistance = minBotDistance*minBotDistance;
        if (maxBotDistance > minBotDistance)
        {
            sqrMaxBotDistance = maxBotDistance*maxBotDistance;
        }
        else
        {
            sqrMaxBotDistance = sqrMinBotDistance * 4;
        }

        if (bossPointsTransform)
        {
            bossesPoints = bossPointsTransform.GetComponentsInChildren<Transform>().vToList();
            bossesPoints.RemoveAt(0); //Удаление родителя
        }
        if (mobsPointsTransform)
        {
            mobsPoints = mobsPointsTransform.GetComponentsInChildren<Transform>().vToList();
            mobsPoints.RemoveAt(0); //Удаление родителя
        }

        StartCoroutine(StartProcess());
    }

    private IEnumerator StartProcess()
    {
        yield return new WaitForSeconds(2);
        StartWorking();
    }

    public void StartWorking()
    {
        // Everything below needs a current player controller. If there is none at this moment, no
        // loop starts, and only a later call can start them.
        playerController = vGameController.instance.currentController;
        if (playerController != null)
        {
            if (BotsStatsLoader.Instance)
            {
                // A positive min_distance from the loader replaces minBotDistance. The outer
                // radius is then always twice it and maxBotDistance is ignored, so 20 gives a ring
                // of 400 to 1600 squared.
                if (BotsStatsLoader.Instance.spawnStats.min_distance > 0)
                {
                    minBotDistance = BotsStatsLoader.Instance.spawnStats.min_distance;
                    sqrMinBotDistance = minBotDistance*minBotDistance;
                    sqrMaxBotDistance = sqrMinBotDistance*4;
                }
                if (BotsStatsLoader.Instance.spawnStats.max_numbers > 0)
                {
                    maxBotsNumber = BotsStatsLoader.Instance.spawnStats.max_numbers;
                }
                
            }

            playerTransform = playerController.transform;
            if (waypointArea != null)
            {
                waypoints = waypointArea.waypoints;

                // Regular spawning needs a waypoint area even when usePoints selects mobsPoints,
                // because CheckBots reads the waypoint list's count before anything else.
                if (botsPrefabs.Length > 0 || monstersPrefabs.Length > 0)
                {
                    // A running loop is stopped before a new one starts, so repeated calls keep
                    // only one bots loop and one boss loop.
                    if (botsCoroutine != null)
                    {
                        StopCoroutine(botsCoroutine);
                    }
                    botsCoroutine = StartCoroutine(CheckBots());
                }
            }

            // The boss loop needs at least one boss prefab and at least one child under
            // bossPointsTransform.
            if (bossesPrefabs.Length > 0 && bossesPoints != null && bossesPoints.Count > 0)
            {
                if (bossCoroutine != null)
                {
                    StopCoroutine(bossCoroutine);
                }
                bossCoroutine = StartCoroutine(CheckBosses());
            }
        }
    }

    /// <summary>
    /// Stops both loops and destroys every tracked enemy and the current boss, so a later
    /// StartWorking begins from an empty field.
    /// </summary>
    public void StopWorking()
    {
        if (botsCoroutine != null)
        {
            StopCoroutine(botsCoroutine);
            botsCoroutine = null;
        }
        if (bossCoroutine != null)
        {
            StopCoroutine(bossCoroutine);
            bossCoroutine = null;
        }

        var botsCount = botsList.Count;
        if (botsCount > 0)
        {
            for (var i = 0; i < botsCount; i++)
            {
                if (botsList[i] != null)
                    Destroy(botsList[i].gameObject);
            }
            botsList.Clear();
        }
        var monstersCount = monstersList.Count;
        if (monstersCount > 0)
        {
            for (var i = 0; i < monstersCount; i++)
            {
                if (monstersList[i] != null)
                    Destroy(monstersList[i].gameObject);
            }
            monstersList.Clear();
        }
        if (bossController != null)
        {
            Destroy(bossController.gameObject);
            bossController = null;
        }
        if (bossMonster != null)
        {
            Destroy(bossMonster.gameObject);
            bossMonster = null;
        }
    }

    private IEnumerator CheckBots()
    {
        // Reused on every tick to hold the points that fall inside the spawn ring.
        List<Transform> nearestPoints = new List<Transform>();

	    var lastPos = Vector3.zero;

	    int botsCount;
	    int aliveBots;
	    int monstersCount;
	    int aliveMonsters;
	    // The point count is read once, so points added to either list after the loop starts are
	    // never considered.
	    var waypointsCount = waypoints.Count;

	    if (usePoints)
	    {
	        waypointsCount = mobsPoints.Count;
	    }

	    do
        {
            botsCount = aliveBots = botsList.Count;
            // Items are removed during iteration, so the index and both counts step back and the
            // element that shifted into slot i is checked next. Afterwards aliveBots equals
            // botsList.Count.
            for (int i = 0; i < botsCount; i++)
            {
                if (botsList[i] == null || botsList[i].isDead)
                {
                    botsList.RemoveAt(i);
                    --botsCount;
                    --i;
                    --aliveBots;
                }
            }
	        // The same pruning applies to monsters.
	        monstersCount = aliveMonsters = monstersList.Count;
	        for (int i = 0; i < monstersCount; i++)
	        {
		        if (monstersList[i] == null || monstersList[i].isDead)
		        {
			        monstersList.RemoveAt(i);
			        --monstersCount;
			        --i;
			        --aliveMonsters;
		        }
	        }


	        nearestPoints.Clear();
            if (waypointsCount>0)
            {
                for (var i = 0; i < waypointsCount; i++)
                {
	                // Only horizontal distance decides ring membership, so height is ignored. With
	                // a ring of 225 to 900, a point 20 units away on XZ (400) qualifies.
	                var vec = usePoints ? playerTransform.position - mobsPoints[i].position : playerTransform.position - waypoints[i].position;
	                var distXZ = vec.x * vec.x + vec.z * vec.z;
                    if (distXZ >= sqrMinBotDistance && distXZ < sqrMaxBotDistance)
                    {
                        nearestPoints.Add(!usePoints ? waypoints[i].transform : mobsPoints[i]);
                    }
                }
            }

            for (var i = 0; i < aliveBots; i++)
            {
                Vector3 enemyPos = botsList[i].transform.position;
                Vector3 newVec = playerTransform.position - enemyPos;
	            // Stragglers are judged by full 3D distance and placed exactly on a ring point,
	            // without the offsets or overlap check that new spawns get.
	            if (newVec.sqrMagnitude > sqrMaxBotDistance && nearestPoints.Count > 0)
	                botsList[i].transform.position = nearestPoints.RandomItem().position;
            }
	        for (var i = 0; i < aliveMonsters; i++)
	        {
		        Vector3 enemyPos = monstersList[i].transform.position;
		        Vector3 newVec = playerTransform.position - enemyPos;
		        if (newVec.sqrMagnitude > sqrMaxBotDistance && nearestPoints.Count > 0)
			        monstersList[i].transform.position = nearestPoints.RandomItem().position;
	        }

	        // With no point in the ring and no boss point, nothing spawns this tick.
	        if (aliveBots + aliveMonsters < maxBotsNumber && (nearestPoints.Count != 0 || (bossesPoints != null && bossesPoints.Count > 0)))
            {
                // Each pass fills one missing slot. A slot whose placement fails stays empty until
                // the next tick.
                for (var j = aliveBots+aliveMonsters; j < maxBotsNumber; j++)
                {
                    // Ring points are used first; boss points are the fallback once the ring has
                    // no points left.
                    Transform pointTransform = nearestPoints.Count != 0 ? nearestPoints.RandomItem() : bossesPoints.RandomItem();

                    var positionIsGood = false;
                    // Each offset is tested with a sphere cast of radius 0.75 straight down. The
                    // first offset that hits nothing, or whose hits include no collider on the
                    // Enemy layer, is taken. If all five fail, nothing spawns for this slot.
                    for (int i = 0; i < shiftVectors.Length; i++)
                    {
                        lastPos = pointTransform.position + shiftVectors[i];
                        RaycastHit[] hitInfo = Physics.SphereCastAll(lastPos, 0.75f, Vector3.down);
                        if (hitInfo.Length > 0)
                        {
                            positionIsGood = true;
	                        for (var k = 0; k < hitInfo.Length; k++)
	                        {
		                        if (hitInfo[k].collider.gameObject.layer == layerEnemy)
		                        {
			                        positionIsGood = false;
			                        break;
		                        }
	                        }
	                        if (positionIsGood)
	                        {
		                        break;
	                        }
                        }
                        else
                        {
                            positionIsGood = true;
                            break;
                        }
                    }

                    if (positionIsGood)
                    {
	                    // Human bots are used whenever botsPrefabs has entries; monsters spawn
	                    // only when botsPrefabs is empty.
	                    if (botsPrefabs.Length > 0)
	                    {
		                    // The chosen point is removed so that later spawns in this tick land
		                    // elsewhere. Boss points are never removed and can repeat.
		                    nearestPoints.Remove(pointTransform);

		                    v_AIController botController = Instantiate(botsPrefabs[Random.Range(0, botsPrefabs.Length)], lastPos,
			                    Quaternion.Euler(0f, Random.Range(0f, 360f), 0f)).GetComponent<v_AIController>();
		                    if (botController && SpawnEffect)
		                    {
			                    Instantiate(SpawnEffect, botController.transform.position, SpawnEffect.rotation);
		                    }
		                    if (waypointArea != null)
		                    {
			                    botController.pathArea = waypointArea;
			                    botController.randomWaypoints = true;
		                    }

		                    if (statsLoader != null)
		                    {
			                    // The stat level is BossKills capped at the last index of
			                    // mobsStats: 5 entries and 7 kills give index 4.
			                    var cloudStat = statsLoader.mobsStats[
				                    questController.BossKills < statsLoader.mobsStats.Count
					                    ? questController.BossKills
					                    : statsLoader.mobsStats.Count - 1];
			                    var manager = botController.GetComponent<BotStatManager>();
			                    if (manager != null)
			                    {
				                    // Health and a single damage value come from the stat row; the
				                    // second array holds a fixed 20.
				                    manager.SetStats(cloudStat.health, new[] {cloudStat.damage}, new float[] {20});
			                    }
		                    }
		                    
		                    // Tracking the bot puts it under pruning, relocation and StopWorking.
		                    botsList.Add(botController);
	                    }
	                    else if (monstersPrefabs.Length > 0)
	                    {
		                    nearestPoints.Remove(pointTransform);
		                    EnemyBot botController = Instantiate(monstersPrefabs[Random.Range(0, monstersPrefabs.Length)], lastPos,
			                    Quaternion.Euler(0f, Random.Range(0f, 360f), 0f)).GetComponent<EnemyBot>();
		                    if (botController && SpawnEffect)
		                    {
			                    Instantiate(SpawnEffect, botController.transform.position, SpawnEffect.rotation);
		                    }
		                    if (waypointArea != null)
		                    {
			                    botController.pathArea = waypointArea;
			                    botController.randomWaypoints = true;
		                    }
		                    if (statsLoader != null)
		                    {
			                    var cloudStat = statsLoader.mobsStats[
				                    questController.BossKills < statsLoader.mobsStats.Count
					                    ? questController.BossKills
					                    : statsLoader.mobsStats.Count - 1];
			                    var manager = botController.GetComponent<BotStatManager>();
			                    if (manager != null)
			                    {
				                    manager.SetStats(cloudStat.health, new[] {cloudStat.damage}, new float[] {20});
			                    }
		                    }
		                    // Monsters are tracked in their own list, but they count toward the
		                    // same maxBotsNumber limit.
		                    monstersList.Add(botController);
	                    }
                    }
                }
            }

            // The condition is checked after the one-second wait, so the loop ends on the first
            // tick after player health drops to zero or below.
            yield return yi;
        } while (playerController.currentHealth > 0);
    }

    /// <summary>
    /// Runs as a state machine over bossIsDeath, bossTimer and bossAppearChance. Both the timer and
    /// the threshold start at 0, so the first tick spawns a boss as long as a point far enough from
    /// the player exists.
    /// </summary>
    private IEnumerator CheckBosses()
    {
        bool bossIsDeath = true;
        float bossTimer = 0, bossAppearChance = 0;

        do
        {
            // A boss counts as gone only when both fields are empty or dead.
            if ((bossController == null || bossController.isDead) && (bossMonster == null || bossMonster.isDead))
            {
                if (!bossIsDeath)
                    //Босс был убит
                {
                    // The tick on which the death is noticed only resets the state, to timer 10
                    // and threshold 80, and clears the quest boss text.
                    bossIsDeath = true;
                    bossTimer = 10;
                    bossAppearChance = 80;

                    if (questController)
                    {
                        questController.QuestInterface.SetTaskBossText(false, String.Empty);
                    }
                }
                else
                    //Босс не был убит
                {
                    // With timerForBoss at 2, the timer goes 10, 8, 6, 4, 2, 0, so the roll comes
                    // five ticks, or ten seconds, after a reset.
                    bossTimer -= timerForBoss;
                    if (bossTimer <= 0)
                    {
                        // A boss spawns when the roll reaches the threshold, so 80 gives about a
                        // 20% chance. Each failure lowers the threshold by 20 and restarts the
                        // timer, so the odds run 20, 40, 60 and 80 percent and then become
                        // certain.
                        if (Random.Range(0f, 100f) >= bossAppearChance)
                        {
                            //Определение точки для появления
                            int pointIndex = Random.Range(0, bossesPoints.Count);
                            Transform pointTransform = bossesPoints[pointIndex];

                            Vector3 newVec = pointTransform.position - playerTransform.position;
                            // A point inside the inner radius is swapped for the first other point
                            // at or beyond it. If there is none, no boss appears; the timer stays
                            // at or below 0, so the roll repeats on the next tick.
                            if (newVec.sqrMagnitude < sqrMinBotDistance)
                            {
                                pointTransform = null;
                                for (int i = 0; i < bossesPoints.Count; i++)
                                {
                                    if (i != pointIndex && bossesPoints[i] != null)
                                    {
                                        if ((bossesPoints[i].position-playerTransform.position).sqrMagnitude >= sqrMinBotDistance)
                                        {
                                            pointTransform = bossesPoints[i];
                                            break;
                                        }
                                    }
                                }
                            }

                            if (pointTransform != null)
                            {
                                Transform bossTransform = Instantiate(bossesPrefabs.RandomItem(), pointTransform.position, pointTransform.rotation).transform;

                                if (bossTransform != null)
                                {
                                    // Cleared only once an instance exists, so the death branch
                                    // runs on the first tick after this boss dies.
                                    bossIsDeath = false;

                                    if (SpawnEffect)
                                    {
                                        Instantiate(SpawnEffect, bossTransform.position, SpawnEffect.rotation);
                                    }

                                    if (MinimapController.Instance)
                                    {
                                        MinimapController.Instance.SetBossTransform(bossTransform);
                                    }

                                    // bossMonster is assigned only when the prefab has no
                                    // v_AIController.
                                    bossController = bossTransform.GetComponent<v_AIController>();
                                    if (bossController == null)
                                    {
                                        bossMonster = bossTransform.GetComponent<EnemyBot>();
                                    }

                                    // Inactive children are included, so a hidden name label is
                                    // still found.
                                    bossNameUI = bossTransform.GetComponentInChildren<BossNameUI>(true);

                                    // The kill counter is wired to whichever death notification
                                    // the boss type provides.
                                    if (killsCounter)
                                    {
                                        if (bossController)
                                        {
                                            bossController.onDead.AddListener(killsCounter.AddBossKill);
                                        }
                                        else if (bossMonster)
                                        {
                                            bossMonster.onDead += killsCounter.AddBossKill;
                                        }
                                    }

                                    if (questController && questController.QuestInterface)
                                    {
                                        if (bossNameUI)
                                        {
                                            questController.QuestInterface.SetTaskBossText(true, bossNameUI.BossNameText.text);
                                        }
                                        else
                                        {
                                            questController.QuestInterface.SetTaskBossText(false, String.Empty);
                                        }
                                    }

                                    if (questController)
                                    {
                                        if (bossController)
                                        {
                                            bossController.onDead.AddListener(questController.AddBossKill);
                                        }
                                        else if (bossMonster)
                                        {
                                            bossMonster.onDead += questController.AddBossKill;
                                        }
                                        
                                        // Boss stats use the same capped BossKills index as
                                        // regular enemies, with three damage values paired with
                                        // 20, 30 and 40.
                                        if (statsLoader != null)
                                        {
                                            var cloudStat = statsLoader.bossesStats[
                                                questController.BossKills < statsLoader.bossesStats.Count
                                                    ? questController.BossKills
                                                    : statsLoader.bossesStats.Count - 1];
                                            var manager = bossTransform.GetComponent<BotStatManager>();
                                            if (manager != null)
                                            {
                                                manager.SetStats(cloudStat.health,
                                                    new[] { cloudStat.damage1, cloudStat.damage2, cloudStat.damage3 },
                                                    new float[] { 20, 30, 40 });
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            bossTimer = 10;
                            bossAppearChance -= 20;
                        }
                    }
                }
            }

            // Each iteration waits timerForBoss seconds, as captured when the fields were
            // initialised.
            yield return yiBosses;
        } while (playerController.currentHealth > 0);
    }
}
