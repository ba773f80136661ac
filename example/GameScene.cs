/*
 * Builds the whole scene in code and keeps the references that Commands uses. Build clears the
 * engine and creates an inactive "Scene" root and an inactive "Prefabs" holder. Fill then creates
 * the managers, the world and the canvas screens, setting component fields and button listeners.
 * Build activates the root and runs one frame. Because the root stays inactive while Fill runs,
 * the wiring is complete before the scene goes live. Prefabs is never activated, so the templates
 * handed to controllers (pickups, monsters, the boss, shop rows and preview models) stay outside
 * the live scene. Small helpers build each object and its parts, and Panel registers each screen
 * in menu.panels by its MenuState.
 */
using System;
using System.IO;
using System.Linq;
using Invector;
using Invector.CharacterController;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// The engine's part: builds the one scene in code (objects, components, inspector values, the
/// buttons' OnClick targets), as the engine would load it, then activates it. No game rule lives here.
/// </summary>
public class GameScene
{
    /// <summary>
    /// root is the live scene, canvas holds every screen and prefabs holds the templates; Commands
    /// reads canvas to find screen headers and player for go.
    /// </summary>
    public GameObject root, canvas, prefabs;
    public vThirdPersonController player;

    /// <summary>
    /// Shared by QuestController and the monster prefabs, one prefab per name, so both use the same
    /// names.
    /// </summary>
    static readonly string[] MonsterNames = { "Goblin", "Orc", "Troll", "Skeleton" };

    public static GameScene Build()
    {
        Engine.Reset();
        GameScene scene = new GameScene();
        scene.root = new GameObject("Scene");
        // Deactivated before Fill so that nothing in the tree goes live while it is only half
        // wired.
        scene.root.SetActive(false);
        scene.prefabs = new GameObject("Prefabs");
        // Never activated here, so the templates under it stay out of play.
        scene.prefabs.SetActive(false);
        scene.Fill();
        scene.root.SetActive(true);
        Engine.Frame();
        return scene;
    }

    static GameObject Obj(string name, Transform parent, float x = 0, float y = 0, float z = 0)
    {
        GameObject go = new GameObject(name);
        // Passing false to SetParent keeps the local values, so the localPosition set next is
        // relative to the parent: Obj("Wall", world, 50, 2.5f, -4) sits at (50, 2.5, -4) under
        // World, which sits at the origin.
        go.transform.SetParent(parent, false);
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// Each call makes a new object that holds just this component.
    /// </summary>
    static T Comp<T>(string name, Transform parent) where T : Component { return Obj(name, parent).AddComponent<T>(); }

    static Text Label(string name, Transform parent, string text = "")
    {
        Text label = Comp<Text>(name, parent);
        label.text = text;
        return label;
    }

    static Button Btn(string name, Transform parent, string label, UnityAction onClick = null)
    {
        // The Image is added before the Button.
        GameObject go = Obj(name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        // A null label adds no child, while string.Empty adds an empty Label child; Show prints
        // neither as the button's label.
        if (label != null) Label("Label", go.transform, label);
        if (onClick != null) button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// The sprite carries only a name, which Show prints for a button that has no label text.
    /// </summary>
    static Sprite Art(string name) { return new Sprite { name = name }; }

    static SphereCollider Sphere(GameObject go, float radius, bool trigger, string layer = "Default")
    {
        SphereCollider c = go.AddComponent<SphereCollider>();
        c.radius = radius;
        c.isTrigger = trigger;
        // The layer is set on the whole object by name; the camera's wall mask and the "Enemy"
        // colliders depend on it.
        go.layer = LayerMask.NameToLayer(layer);
        return c;
    }

    static Bar MakeBar(string name, Transform parent, int segments)
    {
        Bar bar = Comp<Bar>(name, parent);
        // For example, 10 segments give ten "Segment" images and a maxValue of 10, one segment per
        // unit.
        bar.segments = Enumerable.Range(1, segments).Select(i => Comp<Image>("Segment", bar.transform)).ToArray();
        bar.maxValue = segments;
        return bar;
    }

    static Transform Content(Transform parent)
    {
        GameObject content = Obj("Content", parent);
        content.AddComponent<RectTransform>();
        GridLayoutGroup grid = content.AddComponent<GridLayoutGroup>();
        // Cells are 300 by 400 with 20 units of horizontal spacing.
        grid.cellSize = new Vector2(300, 400);
        grid.spacing = new Vector2(20, 0);
        return content.transform;
    }

    // A model with a preview camera, as the shops' prefabs hold.
    GameObject Model(string name)
    {
        GameObject model = Obj(name, prefabs.transform);
        // The preview camera starts inactive, inside a model that is itself under the inactive
        // Prefabs holder.
        Comp<Camera>("PreviewCamera", model.transform).gameObject.SetActive(false);
        return model;
    }

    void Fill()
    {
        Transform managers = Obj("Managers", root.transform).transform;
        Transform world = Obj("World", root.transform).transform;
        canvas = Obj("Canvas", root.transform);

        // Managers: these wake first.
        SaveCell saveCell = ScriptableObject.CreateInstance<SaveCell>();
        // Reads data/save.json under the app's base directory into the SaveCell; if the file is
        // missing, ReadAllText throws and Build stops before anything is activated.
        JsonUtility.FromJsonOverwrite(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data", "save.json")), saveCell);
        Comp<SaveManager>("SaveManager", managers).saveCell = saveCell;
        Comp<MoneyController>("MoneyController", managers);
        GameObject sdk = Obj("SDK", managers);
        sdk.AddComponent<GBNLocalization>();
        sdk.AddComponent<GBNHZshow>();
        sdk.AddComponent<LANRIDORFlurry>();
        // The sheets list is a new, empty instance.
        Comp<SheetsManager>("SheetsManager", managers).sheetsList = ScriptableObject.CreateInstance<SheetsList>();
        Comp<BotsStatsLoader>("BotsStatsLoader", managers);
        Comp<MinimapController>("MinimapController", managers);
        ChestsController chests = Comp<ChestsController>("ChestsController", managers);
        KillsCounter killsCounter = Comp<KillsCounter>("KillsCounter", managers);
        GameObject gameController = Obj("GameController", managers);
        vGameController vgc = gameController.AddComponent<vGameController>();
        gameController.AddComponent<vInput>();
        SoundManager sound = Comp<SoundManager>("SoundManager", managers);
        PlayerController playerController = Comp<PlayerController>("PlayerController", managers);
        BonusCounter bonusCounter = Comp<BonusCounter>("BonusCounter", managers);
        // Each BonusEffect pairs a prize type with a particle system under BonusCounter and a time
        // of 1: the health potion goes in BonusEffectList and gold goes in AddsEffectList.
        bonusCounter.BonusEffectList = new System.Collections.Generic.List<BonusEffect> { new BonusEffect { type = PrizeType.HEALTH_POTION, particle = Comp<ParticleSystem>("HealEffect", bonusCounter.transform), time = 1f } };
        bonusCounter.AddsEffectList = new System.Collections.Generic.List<BonusEffect> { new BonusEffect { type = PrizeType.GOLD, particle = Comp<ParticleSystem>("GoldEffect", bonusCounter.transform), time = 1f } };
        QuestController quests = Comp<QuestController>("QuestController", managers);
        quests.MonsterNames = MonsterNames;
        AdsControl ads = Comp<AdsControl>("AdsControl", managers);

        // The player and the camera.
        GameObject playerObject = Obj("Player", world);
        playerObject.layer = LayerMask.NameToLayer("Player");
        player = playerObject.AddComponent<vThirdPersonController>();
        // Both controllers get the same vThirdPersonController.
        vgc.currentController = player;
        playerController.personController = player;
        // There are two checkers: one lives on the player, and the one under Prefabs is passed to
        // MenuManager later as playerCheckerPrefab.
        Sphere(Obj("PlayerChecker", playerObject.transform), 1f, true).gameObject.AddComponent<PlayerChecker>();
        PlayerChecker checkerPrefab = Sphere(Obj("PlayerChecker", prefabs.transform), 1f, true).gameObject.AddComponent<PlayerChecker>();
        Transform cameraStart = Obj("CameraStart", playerObject.transform, 0, 2, 0).transform;
        // CameraTarget sits 3 up and 6 behind the player. Since the player starts at World's
        // origin, the camera, placed at (0, 3, -6), starts exactly on the target, while
        // CameraStart sits 2 up.
        Transform cameraTarget = Obj("CameraTarget", playerObject.transform, 0, 3, -6).transform;
        GameObject cameraObject = Obj("MainCamera", world, 0, 3, -6);
        cameraObject.AddComponent<Camera>();
        SmoothFollow follow = cameraObject.AddComponent<SmoothFollow>();
        follow.target = cameraTarget;
        follow.wallClipStartPos = cameraStart;
        follow.positionDamping = 5f;
        follow.rotationDamping = 5f;
        follow.useWallClip = true;
        // The mask holds only the bit of the "Wall" layer.
        follow.wallClipMask = 1 << LayerMask.NameToLayer("Wall");
        Obj("WallSpot", world, 50, 0, 0);
        // With the player at WallSpot (50, 0, 0), the line from CameraStart (50, 2, 0) to
        // CameraTarget (50, 3, -6) reaches y ≈ 2.67 at z = -4. That point is about 0.17 from this
        // sphere's centre at (50, 2.5, -4), inside its radius of 1, so the wall lies across the
        // line.
        Sphere(Obj("Wall", world, 50, 2.5f, -4), 1f, false, "Wall");

        // Pickups and chests.
        Bonus goldPrefab = MakeBonus("GoldBonus", prefabs.transform, PrizeType.GOLD, null);
        Bonus potionPrefab = MakeBonus("PotionBonus", prefabs.transform, PrizeType.HEALTH_POTION, null);
        Bonus bombPrefab = MakeBonus("BombBonus", prefabs.transform, PrizeType.NONE, "Bomb");
        chests.goldPrefab = goldPrefab;
        chests.potionPrefab = potionPrefab;
        Transform bonuses = Obj("Bonuses", world).transform;
        // The live copies are placed around the player's start.
        MakeBonus("GoldBonus", bonuses, PrizeType.GOLD, null).transform.localPosition = new Vector3(5, 0, -5);
        MakeBonus("PotionBonus", bonuses, PrizeType.HEALTH_POTION, null).transform.localPosition = new Vector3(-5, 0, -5);
        MakeBonus("BombBonus", bonuses, PrizeType.NONE, "Bomb").transform.localPosition = new Vector3(0, 0, -8);
        Transform chestsRoot = Obj("Chests", world).transform;
        MakeChest("Chest1", chestsRoot, 10, 10);
        MakeChest("Chest2", chestsRoot, -10, 10);

        // Bots, bosses and their places.
        vWaypointArea area = Comp<vWaypointArea>("WaypointArea", world);
        Transform bossPoints = Obj("BossPoints", world).transform;
        for (int i = 0; i < 8; i++)
        {
            // Math.Cos and Math.Sin take radians, hence Deg2Rad. The eight waypoints lie every 45°
            // on radius 30, so i = 2 gives Waypoint3 at about (0, 0, 30).
            float angle = i * 45f * Mathf.Deg2Rad;
            area.waypoints.Add(Obj("Waypoint" + (i + 1), area.transform, 30 * (float)Math.Cos(angle), 0, 30 * (float)Math.Sin(angle)).AddComponent<vWaypoint>());
            // Only i = 0, 3 and 6 make boss points on radius 35: BossPoint1 at (35, 0, 0),
            // BossPoint2 at about (-24.75, 0, 24.75) and BossPoint3 at about (0, 0, -35).
            if (i % 3 == 0) Obj("BossPoint" + (i / 3 + 1), bossPoints, 35 * (float)Math.Cos(angle), 0, 35 * (float)Math.Sin(angle));
        }
        BotsController bots = Comp<BotsController>("BotsController", world);
        // There are no ordinary bot prefabs, only monsters and the boss.
        bots.botsPrefabs = new vCharacter[0];
        // Four monster prefabs, one per name, each dropping from the same three pickup templates.
        bots.monstersPrefabs = MonsterNames.Select(n => MakeMonster(n, goldPrefab, potionPrefab, bombPrefab)).ToArray();
        bots.bossesPrefabs = new[] { MakeBoss("Ogre", "Ogre King", goldPrefab) };
        bots.waypointArea = area;
        bots.bossPointsTransform = bossPoints;
        bots.playerTransform = playerObject.transform;
        bots.killsCounter = killsCounter;
        bots.questController = quests;
        bots.maxBotsNumber = 3;
        Comp<MapMark>("MapMark", world);
        ObjectsLoader loader = Comp<ObjectsLoader>("ObjectsLoader", world);
        // Tree and Rock are templates under Prefabs, with their positions already set.
        loader.locationObjects = new[] { Obj("Tree", prefabs.transform, 15, 0, 15), Obj("Rock", prefabs.transform, -15, 0, -15) };

        // The screens.
        MenuManager menu = canvas.AddComponent<MenuManager>();
        GameIntreface hud = canvas.AddComponent<GameIntreface>();
        ads.menuManager = menu;
        quests.MenuController = menu;
        bonusCounter.Interface = hud;
        hud.MoneyText = Label("Gold", canvas.transform);
        menu.gameInterface = hud;
        menu.questController = quests;
        menu.botsController = bots;
        menu.playerCheckerPrefab = checkerPrefab;
        bots.gameInterface = hud;
        // Panel stores each screen at (int)state, so every state passed must cast below 9 or the
        // store throws; slots that no screen uses stay null.
        menu.panels = new GameObject[9];

        Transform first = Panel(menu, MenuState.FirstScreen, "FirstScreen");
        // Each listener is a method of this one MenuManager instance.
        Btn("Play", first, "PLAY", menu.Play);
        Btn("Shop", first, "SHOP", menu.OpenShop);
        Btn("Settings", first, "SETTINGS", menu.OpenSettings);
        GameObject mission = Obj("Mission", first);
        MissionShopItem missionItem = mission.AddComponent<MissionShopItem>();
        missionItem.ItemNameText = Label("Name", mission.transform);
        missionItem.itemImage = Comp<Image>("Image", mission.transform);
        missionItem.PriceButton = Btn("Price", mission.transform, null);
        // PriceButton is built without a label and PriceText becomes its child, so Show prints the
        // price as that button's label.
        missionItem.PriceText = Label("PriceText", missionItem.PriceButton.transform);
        missionItem.GoldImage = Comp<Image>("Gold", missionItem.PriceButton.transform).gameObject;

        Transform game = Panel(menu, MenuState.Game, "Game");
        hud.GamePanel = game.gameObject;
        hud.HealthSlider = Comp<Image>("Health", game);
        hud.StaminaSlider = Comp<Image>("Stamina", game);
        hud.HealthPotionText = Label("Potions", game);
        hud.HealthPotionButton = Btn("Potion", game, "DRINK", bonusCounter.UseHealthPotion);
        // The potion icon is the potion button's own image, with two sprites for having and not
        // having a potion.
        hud.HealthPotionIcon = hud.HealthPotionButton.image;
        hud.HealthPotionSprites = new[] { Art("potion"), Art("no potion") };
        hud.EventText = Label("Event", game);
        // Attack and Run get no onClick listener, so tap invokes nothing that is registered here.
        hud.AttackButton = Btn("Attack", game, "ATTACK");
        hud.RunButton = Btn("Run", game, "RUN");
        hud.RunButton.gameObject.AddComponent<ChangeButtonSprite>();
        Btn("Pause", game, "PAUSE", menu.Pause);
        Btn("Shop", game, "SHOP", menu.OpenShop);
        QuestUI questUI = canvas.AddComponent<QuestUI>();
        quests.QuestInterface = questUI;
        // QuestUI lives on the canvas, while its button sits on the Game screen.
        questUI.QuestButtonImage = Btn("Quests", game, "QUESTS", menu.OpenQuests).image;
        Transform controls = Obj("Controls", game).transform;
        ControlsButton forward = Comp<ControlsButton>("Forward", controls);
        // Only Forward sets forward; Backward keeps the default.
        forward.forward = true;
        Comp<ControlsButton>("Backward", controls);
        controls.gameObject.AddComponent<AdditionalControls>();
        Joystick joystick = Comp<Joystick>("Joystick", game);

        Transform pause = Panel(menu, MenuState.Pause, "Pause");
        Btn("Continue", pause, "CONTINUE", menu.ContinueGame);
        Btn("Settings", pause, "SETTINGS", menu.OpenSettings);
        Btn("Menu", pause, "MENU", menu.OpenMenu);

        Transform settings = Panel(menu, MenuState.Settings, "Settings");
        SoundPanel soundPanel = settings.gameObject.AddComponent<SoundPanel>();
        sound.soundPanel = soundPanel;
        soundPanel.SoundSlider = Comp<Slider>("SoundVolume", settings);
        soundPanel.MusicSlider = Comp<Slider>("MusicVolume", settings);
        // Sound and Music have no label and no sprite, so Show prints only their paths.
        soundPanel.SoundButton = Btn("Sound", settings, null);
        soundPanel.SoundButtonImage = soundPanel.SoundButton.image;
        soundPanel.MusicButton = Btn("Music", settings, null);
        soundPanel.MusicButtonImage = soundPanel.MusicButton.image;
        soundPanel.SoundOn = Art("sound on");
        soundPanel.SoundOff = Art("sound off");
        soundPanel.MusicOn = Art("music on");
        soundPanel.MusicOff = Art("music off");
        soundPanel.licenseText = Label("License", settings);
        soundPanel.license = " Music and sounds under their authors' licences. ";
        LocalizationManager localization = settings.gameObject.AddComponent<LocalizationManager>();
        localization.EnglishButton = Btn("English", settings, "ENGLISH");
        localization.ChinaButton = Btn("Chinese", settings, "中文");
        hud.SensitivitySlider = Comp<Slider>("Sensitivity", settings);
        hud.SensitivityButton = Btn("SensitivityToggle", settings, "SENSITIVITY");
        // MeleeCombatInput sits on the Settings screen but is given the HUD and the joystick from
        // the Game screen.
        MeleeCombatInput input = settings.gameObject.AddComponent<MeleeCombatInput>();
        input.gameInterface = hud;
        input.joystick = joystick;
        Btn("Back", settings, "BACK", menu.Back);

        Transform quest = Panel(menu, MenuState.Quest, "Quest");
        questUI.TaskBossText = Label("BossTask", quest);
        questUI.BossKillText = Label("BossKills", quest);
        questUI.ExtraQuestElements = new ExtraQuestUI[2];
        for (int i = 0; i < 2; i++)
        {
            Transform slot = Obj("Quest" + (i + 1), quest).transform;
            // Claim buttons get an empty Label child, so Show prints them without a label.
            questUI.ExtraQuestElements[i] = new ExtraQuestUI { QuestText = Label("Task", slot), QuestButton = Btn("Claim", slot, string.Empty) };
        }
        Btn("Close", quest, "CLOSE", menu.Back);

        Transform shopPanel = Panel(menu, MenuState.Shop, "Shop");
        TotemShop totemShop = FillShop(shopPanel, menu);

        Transform lose = Panel(menu, MenuState.WinLose, "Lose");
        WinLosePanel losePanel = lose.gameObject.AddComponent<WinLosePanel>();
        hud.LosePanel = losePanel;
        losePanel.TotemShopController = totemShop;
        losePanel.HealthPotionText = Label("PotionsLost", lose);
        losePanel.MoneyText = Label("GoldLost", lose);
        // The lambda reads GBNHZshow.Instance when the button is clicked, not while the scene is
        // being built.
        losePanel.ButtonAds = Btn("WatchAd", lose, "WATCH AD", () => GBNHZshow.Instance.Show("ressurrection"));
        losePanel.ButtonAmazon = Btn("Store", lose, "STORE");
        Button resurrect = Btn("Resurrect", lose, null, losePanel.BuyRessurrection);
        // As with the mission price, this Price text under Resurrect is what Show prints as its
        // label.
        losePanel.AmazonPriceText = Label("Price", resurrect.transform);
        Btn("NewRound", lose, "NEW ROUND", menu.NewRound);
        // This Menu button runs NewRound before OpenMenu.
        Btn("Menu", lose, "MENU", () => { menu.NewRound(); menu.OpenMenu(); });
    }

    Transform Panel(MenuManager menu, MenuState state, string name)
    {
        GameObject panel = Obj(name, canvas.transform);
        menu.panels[(int)state] = panel;
        return panel.transform;
    }

    static Bonus MakeBonus(string name, Transform parent, PrizeType type, string bonusName)
    {
        GameObject go = Obj(name, parent);
        Sphere(go, 1f, true);
        Bonus bonus = go.AddComponent<Bonus>();
        bonus.prizeType = type;
        // A null bonus name is stored as an empty string, so gold and potion pickups carry "" and
        // only bombs carry "Bomb".
        bonus.bonusName = bonusName ?? string.Empty;
        return bonus;
    }

    static void MakeChest(string name, Transform parent, float x, float z)
    {
        GameObject go = Obj(name, parent, x, 0, z);
        Sphere(go, 1f, true);
        Chest chest = go.AddComponent<Chest>();
        // The lid is a child 0.5 above the chest, turned about (-1, 0, 0) by a 60° angle.
        chest.chestLid = Obj("Lid", go.transform, 0, 0.5f, 0).transform;
        chest.chestLidEuler = new Vector3(-1, 0, 0);
        chest.chestLidAngle = 60f;
        chest.MapMark = Obj("MapMark", go.transform);
        Comp<ParticleSystem>("Sparkle", go.transform);
    }

    EnemyBot MakeMonster(string name, Bonus gold, Bonus potion, Bonus bomb)
    {
        GameObject go = Obj(name, prefabs.transform);
        Sphere(go, 0.5f, false, "Enemy");
        EnemyBot bot = go.AddComponent<EnemyBot>();
        bot.monsterName = name;
        go.AddComponent<BotStatManager>();
        BotPrizeChance drops = go.AddComponent<BotPrizeChance>();
        drops.enemyBot = bot;
        // Per monster: gold with chance 0.5 and values from 5 to 10, potion with 0.2 and bomb with
        // 0.1.
        drops.prizesList = new System.Collections.Generic.List<BotPrize>
        {
            new BotPrize { Prefab = gold.gameObject, type = PrizeType.GOLD, chance = 0.5f, minValue = 5, maxValue = 10 },
            new BotPrize { Prefab = potion.gameObject, type = PrizeType.HEALTH_POTION, chance = 0.2f },
            new BotPrize { Prefab = bomb.gameObject, type = PrizeType.NONE, chance = 0.1f }
        };
        return bot;
    }

    GameObject MakeBoss(string name, string title, Bonus gold)
    {
        GameObject go = Obj(name, prefabs.transform);
        Sphere(go, 1f, false, "Enemy");
        // The boss gets v_AIController instead of EnemyBot, so no monster name is set.
        go.AddComponent<v_AIController>();
        go.AddComponent<BotStatManager>();
        BotPrizeChance drops = go.AddComponent<BotPrizeChance>();
        // The boss's only drop is gold, with chance 1 and values from 50 to 100.
        drops.prizesList = new System.Collections.Generic.List<BotPrize> { new BotPrize { Prefab = gold.gameObject, type = PrizeType.GOLD, chance = 1f, minValue = 50, maxValue = 100 } };
        Comp<BossNameUI>("Name", go.transform).BossNameText = Label("Title", go.transform, title);
        return go;
    }

    TotemShop FillShop(Transform panel, MenuManager menu)
    {
        ShopController shop = panel.gameObject.AddComponent<ShopController>();
        menu.shopController = shop;
        ShopHeaderButtons tabs = Comp<ShopHeaderButtons>("Tabs", panel);
        shop.shopButtons = tabs;

        CharacteristicsShop skills = AddShop<CharacteristicsShop>(panel, "Skills", ShopType.CHARACTERISTICS, ShopPanelMode.Both);
        // One 256 by 256 texture with a 16-bit depth buffer, shared by the skills, skins and
        // heroes previews.
        RenderTexture texture = new RenderTexture(256, 256, 16, RenderTextureFormat.ARGB32) { name = "Preview" };
        skills.rawImage = Comp<RawImage>("Preview", skills.transform);
        skills.exampleTexture = texture;
        skills.HeroForShopPrefab = Model("HeroPreview");
        // The ability names also serve as object names; "ATTACK SPEED" contains a space, which
        // Commands passes whole to Find.
        skills.AbilityShopItems = new[] { "HEALTH", "DAMAGE", "ATTACK SPEED", "LUCK" }.Select(n =>
        {
            UpgradableAbility item = Comp<UpgradableAbility>(n, skills.transform);
            item.abilityTypeName = n;
            item.levelText = Label("Level", item.transform);
            item.upgradeButton = Btn("Upgrade", item.transform, null);
            item.priceText = Label("Price", item.upgradeButton.transform);
            return item;
        }).ToArray();

        WeaponShop weapons = AddShop<WeaponShop>(panel, "Weapons", ShopType.WEAPON, ShopPanelMode.Both);
        weapons.rootWindowTransform = Content(weapons.transform);
        weapons.weapons = new[] { "Sword", "Axe", "Hammer" }.Select(n => new WeaponPrefabs { name = n, weaponSprite = Art(n) }).ToArray();
        // The weapon row template comes from Row under Prefabs, plus an image and two 10-segment
        // bars.
        ShopItemPanel weaponRow = Row<ShopItemPanel>("WeaponRow");
        weaponRow.itemImage = Comp<Image>("Image", weaponRow.transform);
        weaponRow.damageBar = MakeBar("Damage", weaponRow.transform, 10);
        weaponRow.mobilityBar = MakeBar("Mobility", weaponRow.transform, 10);
        weapons.shopItemPrefab = weaponRow;

        SkinsShop skins = AddShop<SkinsShop>(panel, "Skins", ShopType.SKINS, ShopPanelMode.OnlyMenu);
        skins.sheetName = "skins";
        skins.rootWindowTransform = Content(skins.transform);
        // The skin models sit under Prefabs with names such as "Skin Default".
        skins.Skins = new[] { "Default", "Red Knight", "Shadow" }.Select(n => new ModelPrefabs { name = n, prefab = Model("Skin " + n) }).ToArray();
        skins.ExampleTexture = texture;
        skins.ShopItemPrefab = SkinRow("SkinRow");

        HeroesShop heroes = AddShop<HeroesShop>(panel, "Heroes", ShopType.HEROES, ShopPanelMode.OnlyMenu);
        heroes.sheetName = "heroes";
        heroes.rootWindowTransform = Content(heroes.transform);
        heroes.Skins = new[] { "Knight", "Dark Knight" }.Select(n => new ModelPrefabs { name = n, prefab = Model("Hero " + n) }).ToArray();
        heroes.ExampleTexture = texture;
        heroes.ShopItemPrefab = SkinRow("HeroRow");

        TotemShop totems = AddShop<TotemShop>(panel, "Totems", ShopType.TOTEMS, ShopPanelMode.OnlyGame);
        totems.Totems = new[] { "RAGE", "RESSURRECTION" }.Select(n =>
        {
            Totem totem = Comp<Totem>(n, totems.transform);
            totem.TotemName = n;
            totem.buyButton = Btn("Buy", totem.transform, "BUY");
            // The Select parameter n is a new variable for each item, so each Reward lambda keeps
            // its own name: RAGE's button calls BuyTotemByReward("RAGE").
            Btn("Reward", totem.transform, "FREE", () => totems.BuyTotemByReward(n));
            totem.activeObject = Label("Active", totem.transform, "ACTIVE").gameObject;
            totem.amountImage = Comp<Image>("Amount", totem.transform);
            return totem;
        }).ToArray();

        ConsumablesShop consumables = AddShop<ConsumablesShop>(panel, "Consumables", ShopType.CONSUMABLES, ShopPanelMode.Both);
        consumables.rootWindowTransform = Content(consumables.transform);
        consumables.icons = new[] { new ConsumablesIcons { name = "Health Potion", sprite = Art("potion") }, new ConsumablesIcons { name = "Bomb", sprite = Art("bomb") } };
        // Unlike the other rows, the consumable row template lives under the shop's Content in the
        // live scene, not under Prefabs.
        GameObject template = Obj("Row", consumables.rootWindowTransform);
        ConsumableShopItem row = template.AddComponent<ConsumableShopItem>();
        row.ItemImage = Comp<Image>("Image", template.transform);
        row.ItemNameText = Label("Name", template.transform);
        row.amountText = Label("Amount", template.transform);
        row.amountBar = MakeBar("Bar", template.transform, 5);
        row.PriceButton = Btn("Buy", template.transform, null);
        row.PriceText = Label("Price", row.PriceButton.transform);
        row.GoldImage = Comp<Image>("Gold", row.PriceButton.transform);
        consumables.shopItemPrefab = row;

        // The order of this array also sets the order of the tabs.
        shop.shops = new Shop[] { skills, weapons, skins, heroes, totems, consumables };
        tabs.buttons = shop.shops.Select(s =>
        {
            // Each tab is named after its shop object and labelled in upper case, so "Skills"
            // becomes "SKILLS".
            Button tab = Btn(s.name, tabs.transform, s.name.ToUpper());
            ShopHeaderButton header = tab.gameObject.AddComponent<ShopHeaderButton>();
            header.shopType = s.shopType;
            header.spriteOn = Art("tab on");
            header.spriteOff = Art("tab off");
            return header;
        }).ToArray();

        // Back and Play make up one group and Menu and Continue the other; the shop holds the two
        // groups as separate arrays.
        shop.DownPanelButtons = new[] { Btn("Back", panel, "BACK", shop.PrevButtonClick).gameObject, Btn("Play", panel, "PLAY", shop.PlayButtonClick).gameObject };
        shop.GamePanelButtons = new[] { Btn("Menu", panel, "MENU", shop.OpenMenuButtonClick).gameObject, Btn("Continue", panel, "CONTINUE", shop.ContinueButtonClick).gameObject };
        Btn("FreeGold", panel, "FREE GOLD", shop.GetRewardFreeMoney);
        GameObject noMoney = Obj("NoMoney", panel);
        Label("Message", noMoney.transform, "NOT ENOUGH GOLD");
        Btn("Reward", noMoney.transform, "GET GOLD", shop.GetRewardNoMoneyPanel);
        Btn("Close", noMoney.transform, "CLOSE", () => shop.SetActiveNoMoneyPanel(false));
        // The no-money panel is deactivated only after its children are built, and then handed to
        // the shop.
        noMoney.SetActive(false);
        shop.noMoneyPanel = noMoney;
        return totems;
    }

    static T AddShop<T>(Transform panel, string name, ShopType type, ShopPanelMode mode) where T : Shop
    {
        T shop = Comp<T>(name, panel);
        shop.shopType = type;
        shop.panelMode = mode;
        // Each shop's panel is its own object.
        shop.shopPanel = shop.gameObject;
        return shop;
    }

    // A shop row under the prefab holder: name, price button with its text, coin and equipped marks.
    T Row<T>(string name) where T : ShopItemPanel
    {
        GameObject go = Obj(name, prefabs.transform);
        T row = go.AddComponent<T>();
        row.ItemNameText = Label("Name", go.transform);
        row.PriceButton = Btn("Buy", go.transform, null);
        row.PriceText = Label("Price", row.PriceButton.transform);
        row.GoldImage = Comp<Image>("Gold", row.PriceButton.transform).gameObject;
        row.ChangedSprite = Comp<Image>("Equipped", go.transform).gameObject;
        // Three sprites, named "price", "equip" and "in hand".
        row.standartSprite = Art("price");
        row.boughtedSprite = Art("equip");
        row.changedSprite = Art("in hand");
        return row;
    }

    SkinItemPanel SkinRow(string name)
    {
        SkinItemPanel row = Row<SkinItemPanel>(name);
        // SkinRow adds a RawImage preview on top of the parts that Row builds.
        row.itemImage = Comp<RawImage>("Preview", row.transform);
        return row;
    }
}
