/*
 * Plays through pickups, potions, chests, HUD bars, death and resurrection with tap, go, hit and
 * wait commands. Results are read from the HUD texts, the player object and the save. Chest
 * outcomes are fixed beforehand by setting ChestsController's chances to 1 or 0.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests : SceneTest
{
    int Count(string name) { return Engine.AllObjects(false).Count(g => g.name == name); }

    float Health { get { return scene.player.currentHealth; } }

    [Fact]
    public void PickupsGoldPotionAndNamedConsumable()
    {
        // Each pickup adds one and shows its own event text. The bomb goes to the second
        // consumable slot, so the saved amounts are 3 and 1.
        Run("tap FirstScreen/Play", "go Bonuses/GoldBonus");
        Assert.Equal("301", Text("Canvas/Gold"));
        Assert.Equal("+1 ingots", Text("Game/Event"));
        Run("go Bonuses/PotionBonus");
        Assert.Equal("3", Text("Game/Potions"));
        Assert.Equal("+1 HEALTH POTION", Text("Game/Event"));
        Run("go Bonuses/BombBonus");
        Assert.Equal("+1 Bomb", Text("Game/Event"));
        Assert.Equal(new[] { 3, 1 }, Save.Consumables.Select(c => c.amount));
    }

    [Fact]
    public void HealthPotionUsedOnlyWhenHurt()
    {
        // At full health the potion tap does nothing. After a 50 hit, one potion restores 30,
        // giving 80.
        Run("tap FirstScreen/Play", "tap Game/Potion");
        Assert.Equal("2", Text("Game/Potions"));
        Run("hit Player 50", "tap Game/Potion");
        Assert.Equal(80f, Health);
        Assert.Equal("1", Text("Game/Potions"));
        Start();
        Assert.Equal(1, Save.Consumables[0].amount);
    }

    [Fact]
    public void ChestOpensAndItsPrizeIsTakenOrItIsEmpty()
    {
        ChestsController.Instance.goldChance = 1f;
        // With goldChance at 1 the opened chest drops gold, and taking that GoldBonus clone
        // empties the chest.
        Run("tap FirstScreen/Play", "go Chests/Chest1", "go WallSpot", "wait 2");
        Assert.Equal(ChestState.FULL, Get<Chest>("Chest1").state);
        Run("go GoldBonus(Clone)");
        Assert.Equal("301", Text("Canvas/Gold"));
        Assert.Equal(ChestState.EMPTY, Get<Chest>("Chest1").state);

        ChestsController.Instance.goldChance = 0f;
        ChestsController.Instance.potionChance = 0f;
        Run("go Chests/Chest2", "wait 2");
        Assert.Equal(ChestState.EMPTY, Get<Chest>("Chest2").state);
        Assert.Equal("2", Text("Game/Potions"));
    }

    [Fact]
    public void HudBarsFollowHitsAndHealsAndEventTextClears()
    {
        // A 40 hit leaves fill 0.6, a potion adds 30 for 0.9, and stamina 25 reads 0.25. The
        // pickup text lasts past one second and is gone by 2.1.
        Run("tap FirstScreen/Play", "hit Player 40");
        Assert.Equal(0.6f, Get<Image>("Game/Health").fillAmount, 3);
        scene.player.currentStamina = 25f;
        Run("tap Game/Potion");
        Assert.Equal(0.9f, Get<Image>("Game/Health").fillAmount, 3);
        Assert.Equal(0.25f, Get<Image>("Game/Stamina").fillAmount, 3);
        Run("go Bonuses/GoldBonus", "wait 1");
        Assert.Equal("+1 ingots", Text("Game/Event"));
        Run("wait 1.1");
        Assert.Equal(string.Empty, Text("Game/Event"));
    }

    [Fact]
    public void DeathLosesPotionsAndGoldBuysResurrection()
    {
        // Death costs both potions and prices resurrection at 120. Paying it takes gold from 300
        // to 180 and returns the player at full health.
        Run("tap FirstScreen/Play", "hit Player 100");
        Assert.Equal("-2", Text("Lose/PotionsLost"));
        Assert.Equal("120", Text("Lose/Resurrect/Price"));
        Assert.Equal(0, Save.Consumables[0].amount);
        Run("tap Lose/Resurrect");
        Assert.Equal(180, Save.MONEY);
        Assert.False(scene.player.isDead);
        Assert.Equal(100f, Health);
        Assert.Equal(MenuState.Game, MenuManager.Instance.currentState);
    }

    [Fact]
    public void PlayerBackFromDeathPicksUpAndDiesAgain()
    {
        // After resurrection gold rises 180 to 181. After the second death, a potion pickup gives
        // 1 because the death emptied the potions.
        Run("tap FirstScreen/Play", "hit Player 100", "tap Lose/Resurrect", "go Bonuses/GoldBonus");
        Assert.Equal(181, Save.MONEY);
        Run("hit Player 100", "tap Lose/Menu", "tap FirstScreen/Play");
        Assert.False(scene.player.isDead);
        Run("go Bonuses/PotionBonus");
        Assert.Equal("1", Text("Game/Potions"));
        Run("hit Player 100");
        Assert.Equal(MenuState.WinLose, MenuManager.Instance.currentState);
    }

    [Fact]
    public void PotionNotUsedAtFullHealthOrWithNoneLeft()
    {
        Run("tap FirstScreen/Play");
        // From 10 health two potions give 70. The third tap, with none left, reports nothing
        // happens, and direct calls change nothing.
        BonusCounter.Instance.UseHealthPotion();
        Assert.Equal(2, Save.Consumables[0].amount);
        Run("hit Player 90", "tap Game/Potion", "tap Game/Potion");
        Assert.Equal(70f, Health);
        Assert.Equal("nothing happens", Run("tap Game/Potion"));
        BonusCounter.Instance.UseHealthPotion();
        Assert.Equal(70f, Health);
        Assert.Equal(0, Save.Consumables[0].amount);
    }

    [Fact]
    public void PotionUnitsWinOverPercents()
    {
        // With units still set, a potion heals 30 (40 to 70) despite percents being 25. With units
        // at 0 it heals 25 percent, 70 to 95.
        Save.Consumables[0].percents = 25;
        Run("tap FirstScreen/Play", "hit Player 60", "tap Game/Potion");
        Assert.Equal(70f, Health);
        Save.Consumables[0].units = 0;
        Run("tap Game/Potion");
        Assert.Equal(95f, Health);
    }

    [Fact]
    public void ChestOpensOnlyWhenClosed()
    {
        ChestsController.Instance.goldChance = 1f;
        // A second visit to the opened chest spawns no second gold. After the prize is taken,
        // opening and re-adding the chest spawns none.
        Run("tap FirstScreen/Play", "go Chests/Chest1", "go WallSpot", "go Chests/Chest1", "go WallSpot", "wait 2");
        Assert.Equal(1, Count("GoldBonus(Clone)"));
        Run("go GoldBonus(Clone)", "go WallSpot", "go Chests/Chest1", "wait 2");
        ChestsController.Instance.AddObject(Get<Chest>("Chest1"));
        Run("go WallSpot", "wait 2");
        Assert.Equal(0, Count("GoldBonus(Clone)"));
        Assert.Equal(ChestState.EMPTY, Get<Chest>("Chest1").state);
    }

    [Fact]
    public void BonusCollectedOnce()
    {
        Bonus gold = Get<Bonus>("Bonuses/GoldBonus");
        // Two collections of a 7 bonus add 7 only once: 300 to 307.
        gold.SetValue(7);
        gold.AddBonus();
        gold.AddBonus();
        Assert.Equal(307, Save.MONEY);
    }

    [Fact]
    public void ResurrectionWithoutEnoughGoldChangesNothing()
    {
        // 119 is one short of the 120 price, so gold, death and the WinLose state stay unchanged.
        Save.MONEY = 119;
        Run("tap FirstScreen/Play", "hit Player 100", "tap Lose/Resurrect");
        Assert.Equal(119, Save.MONEY);
        Assert.True(scene.player.isDead);
        Assert.Equal(MenuState.WinLose, MenuManager.Instance.currentState);
    }
}
