/*
 * Drives the game scene through SceneTest's Run command strings (tap, wait, go, hit) and checks
 * bots, bosses, drops and quests through their components and the UI texts. The helpers search the
 * scene anew on each call, so what they return reflects the scene after the last Run. Kill reaches
 * a target through its path and the hit command. Tests that depend on chance pick a seed with
 * SeedFor and reseed Random just before the step that rolls. Money checks take 300 as the starting
 * amount.
 */
using System.Collections.Generic;
using System.Linq;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using Xunit;

// Bots, bosses, drops and quests. The bot and boss loops start 2 s after the scene (BotsController.StartProcess).
public class BotTests : SceneTest
{
    /// <summary>
    /// Where(b =&gt; b) uses the component's bool conversion to drop objects without an EnemyBot;
    /// dead bots still in the scene are included, so callers filter on isDead where that matters.
    /// </summary>
    static List<EnemyBot> Bots() { return Engine.AllObjects(false).Select(g => g.GetComponent<EnemyBot>()).Where(b => b).ToList(); }

    /// <summary>
    /// Returns null while no living boss exists, which the tests use to assert that none has
    /// spawned yet.
    /// </summary>
    static v_AIController LiveBoss() { return Engine.AllObjects(false).Select(g => g.GetComponent<v_AIController>()).FirstOrDefault(b => b && !b.isDead); }

    /// <summary>
    /// Counts by name suffix, so each instantiated prize of any kind counts as one drop.
    /// </summary>
    static int Drops() { return Engine.AllObjects(false).Count(g => g.name.EndsWith("Bonus(Clone)")); }

    /// <summary>
    /// 1000 damage exceeds every health seen in these tests (bots 40 to 60, bosses 200 to 300).
    /// </summary>
    void Kill(Component c) { Run("hit " + Commands.PathOf(c.gameObject) + " 1000"); }

    /// <summary>
    /// Distance in the x-z plane only, so a height difference does not push a bot out of the 20 to
    /// 40 band checked below.
    /// </summary>
    static float Flat(Transform t, Transform from) { Vector3 v = t.position - from.position; return (float)System.Math.Sqrt(v.x * v.x + v.z * v.z); }

    // The first seed whose next rolls of Random.Range(min, max) fall in the given [lo, hi) bands.
    static int SeedFor(float min, float max, params float[] bands)
    {
        return Enumerable.Range(0, 100000).First(s =>
        {
            Random.InitState(s);
            for (int i = 0; i < bands.Length; i += 2)
            {
                float roll = Random.Range(min, max);
                if (roll < bands[i] || roll >= bands[i + 1]) return false;
            }
            return true;
        });
    }

    [Fact]
    public void BotsSpawnInTheRingUpToTheSheetNumberComeBackAndTakeStatsByBossKills()
    {
        Transform player = scene.player.transform;
        // 2.1 s is just past the 2 s start of the bot loop, so the first spawn has happened.
        Run("tap FirstScreen/Play", "wait 2.1");
        Assert.Equal(4, Bots().Count); // add_stats max_numbers, over the inspector's 3
        Assert.All(Bots(), b => Assert.InRange(Flat(b.transform, player), 20f, 40f)); // min_distance 20, outer ring twice it
        Assert.All(Bots(), b => Assert.Equal(40f, b.health)); // mobs level 0

        Run("go Wall", "wait 1");
        Assert.All(Bots(), b => Assert.InRange((b.transform.position - player.position).magnitude, 0f, 40f));

        Kill(LiveBoss());
        Kill(Bots()[0]);
        Run("wait 1");
        // Takes the last bot found as the one spawned to replace the bot just killed.
        EnemyBot fresh = Bots().Last();
        Assert.Equal(60f, fresh.health); // mobs level 1 after one boss kill
        Assert.Equal(new[] { 7f }, fresh.GetComponent<BotStatManager>().damages);
    }

    [Fact]
    public void AStragglerBeyondTheRingIsMovedToARingPoint()
    {
        // No Play tap here; the bots are spawned after 2.1 s all the same.
        Run("wait 2.1");
        EnemyBot near = Bots()[0], far = Bots()[1];
        near.transform.position = new Vector3(39, 0, 0);
        far.transform.position = new Vector3(0, 0, 41);
        Run("wait 1");
        // Vector3 equality allows a squared difference below 1e-10, so small float drift still
        // passes; the bot at 39 is inside the 40 ring and stays where it was put.
        Assert.Equal(new Vector3(39, 0, 0), near.transform.position);
        Vector3 point = far.transform.position;
        Assert.Contains(scene.root.GetComponentsInChildren<vWaypoint>(), w => w.transform.position == point);
    }

    [Fact]
    public void KilledBotsAreClearedSoTheRingKeepsRefilling()
    {
        for (int round = 0; round < 15; round++)
        {
            Run("wait 1");
            Bots().ForEach(Kill);
        }
        Run("wait 1");
        Assert.Equal(4, Bots().Count(b => !b.isDead)); // bodies left on the points would block every spawn
    }

    [Fact]
    public void ABossAppearsOnItsTimerNamedOnTheQuestPanelAndItsDeathCounts()
    {
        // 1.9 s is just before the 2 s start; the next 0.2 s crosses it.
        Run("tap FirstScreen/Play", "wait 1.9");
        Assert.Null(LiveBoss());
        Run("wait 0.2", "tap Game/Quests");
        Transform boss = LiveBoss().transform;
        Assert.Equal("Defeat OGRE KING", Text("Quest/BossTask"));
        Assert.Same(boss, MinimapController.Instance.bossTransform);
        // Contains compares through Vector3.Equals, so the boss must stand on a BossPoints
        // position within that tolerance.
        Assert.Contains(boss.position, commands.Find("BossPoints").GetComponentsInChildren<Transform>().Select(t => t.position));

        Kill(boss);
        Assert.Equal("1", Text("Quest/BossKills"));
        Assert.Equal(string.Empty, Text("Quest/BossTask"));
        Assert.Equal(1, Get<KillsCounter>("KillsCounter").bossKills);
    }

    [Fact]
    public void AfterABossKillTheNextComesIn10SOnARollOf80ThenTheThresholdFallsBy20()
    {
        Run("wait 2.1");
        Kill(LiveBoss()); // seen dead at the 4 s tick: 10 s, threshold 80
        // Rolls that miss 80 and 60 and pass only from 40: rolls at 14 s, 24 s and 34 s.
        Random.InitState(SeedFor(0f, 100f, 60, 80, 40, 60, 40, 60));
        // 2.1 + 31.4 = 33.5 s, just before the passing roll at 34 s; one more second reaches 34.5
        // s, after it.
        Run("wait 31.4");
        Assert.Null(LiveBoss());
        Run("wait 1");
        Assert.Equal(300f, LiveBoss().currentHealth); // bosses level 1

        // Dying and starting a new round resets the boss kills and boss level.
        Run("hit Player 1000", "tap Lose/NewRound", "tap Game/Quests");
        Assert.Equal("0", Text("Quest/BossKills"));
        Assert.Equal(200f, LiveBoss().currentHealth); // a new round: level 0, the first boss at once
    }

    [Fact]
    public void AKilledBotDropsGoldThatCarriesAValue()
    {
        Run("tap FirstScreen/Play", "wait 2.1");
        EnemyBot bot = Bots()[0];
        bot.GetComponent<BotPrizeChance>().prizesList[0].chance = 1f;
        Kill(bot);
        Run("go GoldBonus(Clone)");
        // The gain over the starting 300 is the gold's value.
        int value = Save.MONEY - 300;
        Assert.InRange(value, 5, 10);
        Assert.Equal("+" + value + " ingots", Text("Game/Event"));
    }

    [Fact]
    public void ADropNeedsChancePlusLuckAndLuckHelpsOnlyNamedPrizes()
    {
        Run("wait 2.1");
        List<EnemyBot> bots = Bots();
        // Lowering every prize to 0.3 makes all three rolls matter and keeps the comparison
        // between the two kills equal.
        foreach (EnemyBot bot in bots) bot.GetComponent<BotPrizeChance>().prizesList.ForEach(p => p.chance = 0.3f);
        // Gold, potion and bomb rolls all in [0.3, 0.7): chance 0.3 alone needs 0.7, with luck 0.4 it needs 0.3.
        int seed = SeedFor(0f, 1f, 0.3f, 0.7f, 0.3f, 0.7f, 0.3f, 0.7f);
        Random.InitState(seed);
        Kill(bots[0]);
        Assert.Equal(0, Drops());

        Save.Heroes[Save.CURRENT_HERO].stats.Find(s => s.name == "LUCK").level = 8;
        // Reseeding with the same seed gives bots[1] exactly the rolls bots[0] got, so only the
        // luck differs; since only the bomb drops, luck raised the bomb's 0.3 to 0.7 but not gold
        // or potion.
        Random.InitState(seed);
        Kill(bots[1]);
        Assert.Equal(1, Drops());
        Assert.Equal("BombBonus(Clone)", commands.Find("BombBonus(Clone)").name);
    }

    [Fact]
    public void KillingAQuestMonsterCountsAndTheClaimPaysAndBringsANewQuest()
    {
        Run("tap FirstScreen/Play", "tap Game/Quests");
        string name = Text("Quest1/Task").Split(' ')[1];
        int prize = int.Parse(Text("Quest1/Claim/Label"));
        Run("tap Quest/Close");
        // The for step is Run("wait 1"), so rounds repeat until at least five kills of the quest
        // monster; one round may give more than five.
        for (int kills = 0; kills < 5; Run("wait 1"))
            foreach (EnemyBot bot in Bots())
            {
                if (bot.monsterName == name) kills++;
                Kill(bot);
            }

        Run("tap Game/Quests");
        Assert.Equal("Defeat " + name + " 5/5", Text("Quest1/Task"));
        Run("tap Quest1/Claim");
        Assert.Equal(300 + prize, Save.MONEY);
        Assert.Matches("^Defeat \\w+ 0/5$", Text("Quest1/Task"));
        Assert.DoesNotContain(name, Text("Quest1/Task"));
    }

    [Fact]
    public void KillsAreCappedAtNAndEachClaimRaisesNUpToMaxN()
    {
        // Set before Play so the raised cap applies to this round's quests.
        QuestController.Instance.maxN = 6;
        Run("tap FirstScreen/Play", "tap Game/Quests");
        List<string> tasks = new List<string>();
        for (int claim = 0; claim < 4; claim++)
        {
            // "Defeat NAME k/N" splits into Defeat, NAME, k and N, which holds only for a one-word
            // name.
            string[] task = Text("Quest1/Task").Split(' ', '/'); // Defeat, name, kills, N
            tasks.Add(Text("Quest1/Task"));
            // Seven kills is more than N (5 or 6), so the text showing N/N proves the cap.
            for (int i = 0; i < 7; i++) QuestController.Instance.KillMonster(task[1]);
            Run("tap Quest/Close", "tap Game/Quests");
            Assert.Equal("Defeat " + task[1] + " " + task[3] + "/" + task[3], Text("Quest1/Task"));
            Run("tap Quest1/Claim");
        }
        tasks.Add(Text("Quest1/Task"));
        // Slot 1 swaps between the two monsters of the first half of the names.
        string first = tasks[0].Split(' ')[1], second = tasks[1].Split(' ')[1];
        // Each monster's N goes from 5 to 6 on its claim; the fifth task stays at 6 because maxN
        // is 6.
        Assert.Equal(new[] { first + " 0/5", second + " 0/5", first + " 0/6", second + " 0/6", first + " 0/6" }.Select(t => "Defeat " + t), tasks);
    }
}
