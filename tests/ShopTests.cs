/*
 * Walks the screens and every shop tab with tap commands, then checks the gold label, the row
 * price texts and the save, calling Start to prove what was stored. A row's price reads EQUIP when
 * the item is owned but not equipped, IN HAND when it is equipped, and a number when it is
 * unbought. The gold arithmetic starts from 300 on a fresh save. Some tests edit Save directly and
 * call SaveData before Start, so the rebuilt scene loads the edited file.
 */
using UnityEngine.UI;
using Xunit;

public class ShopTests : SceneTest
{
    /// <summary>
    /// Sword, Axe and Hammer are the three weapon rows in order, and Save.Weapons indices 0 to 2
    /// follow that order, as the state checks show. Skins and heroes are laid out the same way.
    /// </summary>
    const string Sword = "WeaponRow(Clone)/Buy", Axe = "WeaponRow(Clone)#2/Buy", Hammer = "WeaponRow(Clone)#3/Buy";
    const string DefaultSkin = "SkinRow(Clone)/Buy", RedKnight = "SkinRow(Clone)#2/Buy", Shadow = "SkinRow(Clone)#3/Buy";
    const string Knight = "HeroRow(Clone)/Buy", DarkKnight = "HeroRow(Clone)#2/Buy";
    const string Health = "HEALTH/Level", Upgrade = "HEALTH/Upgrade", Potions = "Content/Row/Buy";

    string Gold { get { return Text("Canvas/Gold"); } }
    string Price(string row) { return Text(row + "/Price"); }
    /// <summary>
    /// At looks for the panel's header in the Show dump. Shown is a plain substring test, so
    /// Shown("NoMoney") also matches NoMoney/Message.
    /// </summary>
    void At(string panel) { Assert.Contains("== " + panel, commands.Show()); }
    bool Shown(string target) { return commands.Show().Contains(target); }

    [Fact]
    public void Screens()
    {
        // Shop/Play from the first screen and Shop/Continue from the game both end at Game, while
        // Shop/Menu returns to FirstScreen.
        Run("tap FirstScreen/Settings"); At("Settings");
        Run("tap Settings/Back"); At("FirstScreen");
        Run("tap FirstScreen/Shop", "tap Shop/Back"); At("FirstScreen");
        Run("tap FirstScreen/Shop", "tap Shop/Play"); At("Game");
        Run("tap Game/Pause"); At("Pause");
        Run("tap Pause/Continue", "tap Game/Quests"); At("Quest");
        Run("tap Quest/Close", "tap Game/Shop", "tap Shop/Continue"); At("Game");
        Run("tap Game/Shop", "tap Shop/Menu"); At("FirstScreen");
        Run("tap FirstScreen/Play", "hit Player 1000"); At("Lose");
    }

    [Fact]
    public void ShopTabsSwitchAndHideByMode()
    {
        // Opened from the first screen, the shop offers weapons, skins and heroes but no totems or
        // stat rows. Opened from the game these sets flip, and Skills shows as the active tab even
        // though Weapons was picked before.
        Run("tap FirstScreen/Shop", "tap Tabs/Weapons");
        Assert.True(Shown(Axe) && !Shown(Health) && !Shown("Tabs/Totems") && Shown("Tabs/Skins") && Shown("Tabs/Heroes"));
        Assert.Equal("tab off", Get<Image>("Tabs/Skills").sprite.name);
        Run("tap Shop/Play", "tap Game/Shop");
        Assert.True(Shown(Health) && !Shown(Axe) && Shown("Tabs/Totems") && !Shown("Tabs/Skins") && !Shown("Tabs/Heroes"));
        Assert.Equal("tab on", Get<Image>("Tabs/Skills").sprite.name);
        Assert.Equal("tab off", Get<Image>("Tabs/Weapons").sprite.name);
    }

    [Fact]
    public void CharacteristicsUpgradeIsKept()
    {
        // The HEALTH upgrade takes gold from 300 to 250 (a cost of 50) and prices the next level
        // at 60. ATTACK SPEED then costs 40 (250 to 210).
        Run("tap FirstScreen/Shop", "tap " + Upgrade);
        Assert.Equal(new[] { "1", "60", "250" }, new[] { Text(Health), Price(Upgrade), Gold });
        Run("tap ATTACK SPEED/Upgrade"); // a name with a space
        Start();
        Run("tap FirstScreen/Shop");
        Assert.Equal(new[] { "1", "60", "1", "210" }, new[] { Text(Health), Price(Upgrade), Text("ATTACK SPEED/Level"), Gold });

        // A stat missing from the hero's save is added when it is bought.
        Save.Heroes[0].stats.RemoveAt(0);
        // SaveData writes the edited save and Start reloads it, so the shop sees the missing
        // entry. The second rebuild shows that the bought level 1 was stored.
        SaveManager.Instance.SaveData();
        Start();
        Run("tap FirstScreen/Shop", "tap " + Upgrade);
        Start();
        Run("tap FirstScreen/Shop");
        Assert.Equal("1", Text(Health));

        // Level 9 is one step below the cap: after the upgrade the level reads 10, the price reads
        // MAX and the button is no longer interactable.
        Save.Heroes[0].stats.Find(s => s.name == "HEALTH").level = 9;
        SaveManager.Instance.SaveData();
        Start();
        Run("tap FirstScreen/Shop", "tap " + Upgrade);
        Assert.Equal(new[] { "10", "MAX", "20" }, new[] { Text(Health), Price(Upgrade), Gold });
        Assert.False(Get<Button>(Upgrade).interactable);
    }

    [Fact]
    public void WeaponsBuyEquipBarsAndStats()
    {
        Run("tap FirstScreen/Shop", "tap Tabs/Weapons");
        Assert.Equal(new[] { 9, 2 }, new[] { Get<Bar>("WeaponRow(Clone)#3/Damage").Fill, Get<Bar>("WeaponRow(Clone)#3/Mobility").Fill });
        // Buying Axe costs 100 (300 to 200) and equips it at once, leaving Sword owned as EQUIP.
        Run("tap " + Axe);
        Assert.Equal(new[] { "EQUIP", "IN HAND", "250", "200" }, new[] { Price(Sword), Price(Axe), Price(Hammer), Gold });
        Start();
        Run("tap FirstScreen/Shop", "tap Tabs/Weapons");
        Assert.Equal(new[] { "EQUIP", "IN HAND" }, new[] { Price(Sword), Price(Axe) });
        // States 0, 1 and 2 match unbought, EQUIP and IN HAND.
        Assert.Equal(new[] { 1, 2, 0 }, System.Array.ConvertAll(Save.Weapons, w => w.state));

        // A save from before the sheet grew keeps its slots and gets the new one.
        System.Array.Resize(ref Save.Weapons, 2);
        // After loading the two-slot save, the first two slots keep their states and the third
        // comes back unbought at 250.
        SaveManager.Instance.SaveData();
        Start();
        Run("tap FirstScreen/Shop", "tap Tabs/Weapons");
        Assert.Equal(new[] { "EQUIP", "IN HAND", "250" }, new[] { Price(Sword), Price(Axe), Price(Hammer) });

        float[] damage = null, stamina = null;
        WeaponShop shop = Get<WeaponShop>("Shop/Weapons");
        // For weapon 1 the call fills three damage and three stamina values and returns true. For
        // index 3, past the three weapons, it returns false and leaves the arrays as they were.
        Assert.True(shop.GetWeaponStats(1, ref damage, ref stamina));
        Assert.Equal(new[] { 16f, 18f, 22f, 8f, 9f, 12f }, new[] { damage[0], damage[1], damage[2], stamina[0], stamina[1], stamina[2] });
        Assert.False(shop.GetWeaponStats(3, ref damage, ref stamina));
        Assert.Equal(16f, damage[0]);
    }

    [Fact]
    public void SkinsBuyAndEquipAreKept()
    {
        // Red Knight costs 150 (300 to 150) and becomes the equipped skin, saved as currentSkin 1.
        Run("tap FirstScreen/Shop", "tap Tabs/Skins", "tap " + RedKnight);
        Assert.Equal(new[] { "EQUIP", "IN HAND", "150" }, new[] { Price(DefaultSkin), Price(RedKnight), Gold });
        Start();
        Run("tap FirstScreen/Shop", "tap Tabs/Skins");
        Assert.Equal(new[] { "EQUIP", "IN HAND", "300" }, new[] { Price(DefaultSkin), Price(RedKnight), Price(Shadow) });
        Assert.Equal(1, Save.Heroes[0].currentSkin);
    }

    [Fact]
    public void HeroesChooseAndCharacteristicsFollow()
    {
        // One upgrade leaves 250, and three FreeGold taps of 100 raise it to 550. Dark Knight
        // costs 500, leaving 50. Its HEALTH reads 0 because each hero keeps its own stats.
        Run("tap FirstScreen/Shop", "tap " + Upgrade, "tap FreeGold", "tap FreeGold", "tap FreeGold", "tap Tabs/Heroes", "tap " + DarkKnight);
        Assert.Equal(new[] { "EQUIP", "IN HAND", "50" }, new[] { Price(Knight), Price(DarkKnight), Gold });
        Run("tap Tabs/Skills");
        Assert.Equal("0", Text(Health));
        Start();
        Assert.Equal(1, Save.CURRENT_HERO);
        Run("tap FirstScreen/Shop");
        Assert.Equal("0", Text(Health));
        Run("tap Tabs/Heroes");
        Assert.Equal(new[] { "EQUIP", "IN HAND" }, new[] { Price(Knight), Price(DarkKnight) });
        // Switching back to Knight is free, so gold stays at 50 and Knight's level-1 HEALTH
        // returns.
        Run("tap " + Knight, "tap Tabs/Skills");
        Assert.Equal(new[] { "1", "50" }, new[] { Text(Health), Gold });
    }

    [Fact]
    public void TotemsByGoldAndByReward()
    {
        // RAGE is bought for 80 (300 to 220) and RESSURRECTION is taken through its Reward button.
        Run("tap FirstScreen/Play", "tap Game/Shop", "tap Tabs/Totems", "tap Totems/RAGE/Buy", "tap Totems/RESSURRECTION/Reward");
        Assert.True(Shown("RAGE/Active") && Shown("RESSURRECTION/Active"));
        Assert.Equal(1f, Get<Image>("RAGE/Amount").fillAmount);
        Assert.Equal("220", Gold);
        Start();
        // Totems[1] is RAGE (setting it to 30 gives a half fill later), so the saved times are 1
        // for RESSURRECTION and 60 for RAGE.
        Assert.Equal(new[] { 1f, 60f }, new[] { Save.Totems[0].time, Save.Totems[1].time });
        Run("tap FirstScreen/Play", "tap Game/Shop", "tap Tabs/Totems");
        Assert.True(Shown("RAGE/Active") && Shown("RESSURRECTION/Active"));
    }

    [Fact]
    public void ConsumablesUpToTheCap()
    {
        // Potions start at 2, so three buys at 20 each reach the 5/5 cap and leave 240 gold. A
        // fourth tap neither charges nor opens the NoMoney panel.
        Run("tap FirstScreen/Shop", "tap Tabs/Consumables", "tap " + Potions, "tap " + Potions, "tap " + Potions);
        Assert.Equal(new[] { "5/5", "240" }, new[] { Text("Content/Row/Amount"), Gold });
        Assert.Equal(5, Get<Bar>("Content/Row/Bar").Fill);
        Run("tap " + Potions);
        Assert.Equal(new[] { "5/5", "240" }, new[] { Text("Content/Row/Amount"), Gold });
        Assert.False(Shown("NoMoney"));
        Run("tap Shop/Play");
        Assert.Equal("5", Text("Game/Potions"));
        Start();
        Assert.Equal(5, Save.Consumables[0].amount);
    }

    [Fact]
    public void NoGoldPanelAndFreeGoldRewards()
    {
        // FreeGold adds 100. Dark Knight's 500 exceeds 400, so NoMoney opens, and its Reward adds
        // 50 and closes the panel.
        Run("tap FirstScreen/Shop", "tap FreeGold");
        Assert.Equal("400", Gold);
        Run("tap Tabs/Heroes", "tap " + DarkKnight);
        Assert.True(Shown("NoMoney/Message"));
        Run("tap NoMoney/Reward");
        Assert.Equal("450", Gold);
        Assert.False(Shown("NoMoney"));
        Start();
        Assert.Equal(450, Save.MONEY);
    }

    [Fact]
    public void RefusedPurchaseChangesNothingAndOpensNoMoneyPanel()
    {
        // 10 gold is below every price. Tab taps open no panel, so only the purchases are checked,
        // and each panel is closed before the next tap.
        Save.MONEY = 10;
        SaveManager.Instance.SaveData();
        Start();
        Run("tap FirstScreen/Shop");
        string[] taps = { Upgrade, "Tabs/Weapons", Hammer, "Tabs/Skins", Shadow, "Tabs/Heroes", DarkKnight, "Tabs/Consumables", Potions };
        foreach (string tap in taps)
        {
            Run("tap " + tap);
            if (tap.StartsWith("Tabs/")) continue;
            Assert.True(Shown("NoMoney/Message"), tap);
            Run("tap NoMoney/Close");
        }
        // Totems appear only in the in-game shop, so RAGE is tried there.
        Run("tap Shop/Play", "tap Game/Shop", "tap Tabs/Totems", "tap Totems/RAGE/Buy");
        Assert.True(Shown("NoMoney/Message") && !Shown("RAGE/Active"));
        Assert.Equal("10", Gold);
        Start();
        // After the rebuild every value is still at its fresh-save value: HEALTH level 0, only
        // Sword in hand, no Shadow skin or Dark Knight, hero 0, two potions and an empty RAGE
        // timer.
        Assert.Equal(0, Save.Heroes[0].stats[0].level);
        Assert.Equal(new[] { 2, 0, 0 }, System.Array.ConvertAll(Save.Weapons, w => w.state));
        Assert.False(Save.Heroes[0].skins[2].isBought || Save.Heroes[1].isBought);
        Assert.Equal(new[] { 0, 2 }, new[] { Save.CURRENT_HERO, Save.Consumables[0].amount });
        Assert.Equal(0f, Save.Totems[1].time);
    }

    [Fact]
    public void SkinsFollowTheChosenHero()
    {
        Save.MONEY = 2000;
        // 2000 less Red Knight (150), Dark Knight (500) and Red Knight again for the new hero
        // (150) leaves 1200. Equipping DefaultSkin is free.
        Run("tap FirstScreen/Shop", "tap Tabs/Skins", "tap " + RedKnight, "tap Tabs/Heroes", "tap " + DarkKnight, "tap Tabs/Skins");
        Assert.Equal(new[] { "IN HAND", "150" }, new[] { Price(DefaultSkin), Price(RedKnight) });
        Run("tap " + RedKnight, "tap " + DefaultSkin);
        Assert.Equal("1200", Gold);
        Start();
        Run("tap FirstScreen/Shop", "tap Tabs/Heroes", "tap " + Knight, "tap Tabs/Skins");
        // Each hero keeps its own skins and its own equipped choice.
        Assert.Equal(new[] { "EQUIP", "IN HAND" }, new[] { Price(DefaultSkin), Price(RedKnight) });
        Run("tap Tabs/Heroes", "tap " + DarkKnight, "tap Tabs/Skins");
        Assert.Equal(new[] { "IN HAND", "EQUIP" }, new[] { Price(DefaultSkin), Price(RedKnight) });
    }

    [Fact]
    public void ReequipIsFreeAndABoughtTotemRefills()
    {
        // Axe at 100 leaves 200, and tapping the owned Sword equips it at no cost.
        Run("tap FirstScreen/Shop", "tap Tabs/Weapons", "tap " + Axe, "tap " + Sword);
        Assert.Equal(new[] { "IN HAND", "EQUIP", "200" }, new[] { Price(Sword), Price(Axe), Gold });
        Run("tap Tabs/Skins", "tap " + RedKnight, "tap " + DefaultSkin);
        Assert.Equal(new[] { "IN HAND", "EQUIP", "50" }, new[] { Price(DefaultSkin), Price(RedKnight), Gold });

        Save.Totems[1].time = 30;
        Run("tap Shop/Play", "tap Game/Shop", "tap Tabs/Totems");
        Assert.Equal(0.5f, Get<Image>("RAGE/Amount").fillAmount);
        // FreeGold lifts 50 to 150, and buying RAGE again for 80 leaves 70 and refills its time to
        // 60.
        Run("tap FreeGold", "tap Totems/RAGE/Buy");
        Assert.Equal("70", Gold);
        Start();
        Assert.Equal(new[] { 60f, 2, 0 }, new[] { Save.Totems[1].time, Save.Weapons[0].state, Save.Heroes[0].currentSkin });
    }
}
