/*
 * Assembles the whole game world in code and returns a Scene whose fields point at its main
 * objects. Build first clears the static PersistenData callbacks and resets Host. It then makes
 * the fight prefabs, the services, the menu's demo fight and the UI panels under one root. Last
 * comes the Game object everything links to, before Host.Load. Clickable controls are Button
 * components made by Wire, which records a target script and a method name for Commands to call.
 * Go, Add and Path make children by name, Fill populates still-empty engine-typed fields with
 * child objects, and Set writes private fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The game's scene, built in code as the scene file holds it: every object the scripts reference,
/// joined as they expect, with blank placeholder art. Build loads it; the tests and the start use it.
/// </summary>
public class Scene
{
    /// <summary>
    /// A button as NGUI's onClick holds it: the script it calls (even on a closed panel) and the
    /// method's name. A held button calls release when let go; a button over rows passes the index
    /// of the row tapped.
    /// </summary>
    public class Button : MonoBehaviour
    {
        /// <summary>
        /// Any script; Commands looks the method up on its runtime type, private methods included.
        /// </summary>
        public MonoBehaviour target;
        public string method;
        /// <summary>
        /// Empty for tap buttons; in this file only the attack button sets it.
        /// </summary>
        public string release;
        /// <summary>
        /// The parent whose children are the rows; Commands accepts indexes 0 to childCount-1.
        /// </summary>
        public Transform rows;
    }

    public Game game;
    public Storage storage;
    public SDKManager sdk;
    public GOIAP iap;
    public GameLanguguage language;
    public MusicBox musicBox;
    public Camera mainCamera;
    public Controller controller;
    public GameJoystick joystick;
    public MenuUI menuUI;
    public IngameUI ingameUI;
    public ShopItemUI shopItemUI;
    public ShopCoinUI shopCoinUI;
    public OptionsUI optionsUI;
    public DailyMissionUI dailyMissionUI;
    public DailyMissionController dailyMission;
    public DailyRewardUI dailyRewardUI;
    public AdventureUI adventureUI;
    public BackpackUI backpackUI;
    public WatchVideoContinue watchVideo;
    public MenuVisualEffectController visualEffect;
    public ShowDamage showDamage;
    public CharacterInformation[] demoPlayers;

    /// <summary>
    /// Four fighter colours, shared by the menu demo and Game.
    /// </summary>
    public static readonly Color[] Colors = { new Color(0.9f, 0.2f, 0.2f), new Color(0.2f, 0.4f, 0.9f), new Color(0.2f, 0.75f, 0.3f), new Color(0.95f, 0.8f, 0.1f) };

    /// <summary>
    /// A fresh world with the scene loaded (Awake and OnEnable run; Start comes with the first frame).
    /// PlayerPrefs are kept in prefsFile, or in memory when it is null.
    /// </summary>
    public static Scene Build(string prefsFile = null)
    {
        // Cleared before the reset so handlers left from an earlier Build are not called by this
        // world's changes.
        PersistenData.OnCoinChange = null;
        PersistenData.OnLanguageChange = null;
        PersistenData.OnMusicChange = null;
        // Reset precedes every object made below, so all of them belong to the new world.
        Host.Reset(prefsFile);
        Scene s = new Scene();

        // Registered prefabs, cloned later. The fighter also serves as the template for the demo
        // fighters below.
        CharacterInformation fighter = FightPrefabs.Fighter();
        Map[] maps = FightPrefabs.Maps();
        Weapon[] weapons = FightPrefabs.Weapons();
        s.mainCamera = FightPrefabs.MainCamera();

        s.storage = Add<Storage>("Storage", null);
        s.storage.weapons = new List<Weapon>(weapons);
        s.storage.powerUps = UiPrefabs.PowerUps();
        s.storage.adventures = UiPrefabs.Adventures();
        s.sdk = Add<SDKManager>("SDKManager", null);
        s.sdk.symbol = "OPPO";
        Add<GOAD>("GOAD", null);
        Add<GOFB>("GOFB", null);
        s.iap = UiPrefabs.Iap(null);
        s.language = UiPrefabs.Language(null);
        s.musicBox = Add<MusicBox>("MusicBox", null);
        s.musicBox.gameObject.AddComponent<AudioSource>();
        s.musicBox.clips = new[] { AudioClip.Create("Music0", 95f), AudioClip.Create("Music1", 120f) };
        s.dailyMission = Add<DailyMissionController>("DailyMissionController", null);
        // Three empty mission slots, matching the three DailyMissionPrefab items made below.
        s.dailyMission.todayMissions = new Mission[3];

        // The menu's fight plays far from the arena (z 1000), each fighter a root of its own as
        // the physics and the fighter's parts expect.
        MenuVisualEffectController ve = s.visualEffect = Add<MenuVisualEffectController>("MenuVisualEffect", null);
        ve.visualObject = Go("Visual", ve.transform).gameObject;
        // Clones map 0 at z 1000, then one fighter at each of its first three spawn points. Those
        // positions already include the 1000 offset.
        Map demoMap = Object.Instantiate(maps[0], new Vector3(0, 0, 1000), Quaternion.identity);
        s.demoPlayers = demoMap.spawnPosition.Take(3).Select(p => Object.Instantiate(fighter, p.position, Quaternion.identity)).ToArray();
        // These two fields are written by name through reflection.
        Set(ve, "demoPlayers", s.demoPlayers);
        Set(ve, "demoMap", demoMap);
        ve.playerColors = Colors;

        // The UI root stands far above the arena, so the buttons' colliders never meet a fighter.
        Transform ui = Go("UI Root", null);
        // At y 5000 the UI colliders stay far above the arena, whose walls reach y 21.
        ui.position = new Vector3(0, 5000, 0);
        UI2DSprite mapBackground = Add<UI2DSprite>("MapBackground", ui);
        s.shopCoinUI = UiPrefabs.ShopCoin(ui);
        s.adventureUI = UiPrefabs.Adventure(ui);
        s.watchVideo = UiPrefabs.WatchVideo(ui);

        // Created inactive, so Buttons lists none of its buttons until the shop is shown.
        ShopItemUI shop = s.shopItemUI = Add<ShopItemUI>("ShopItemUI", ui, false);
        // A parentless row that is filled, wired to ClickItem and then registered as the prefab
        // for shop rows.
        ShopItemPrefab row = Add<ShopItemPrefab>("ShopItem", null);
        Fill(row);
        Wire(row.gameObject, row, "ClickItem");
        shop.shopItemPrefab = row;
        Host.Prefab(row.gameObject);
        // Makes a tab sprite with a text label, wired to the named shop method.
        UISprite Tab(string name, string text, string method)
        {
            UISprite tab = Add<UISprite>(name, shop.transform);
            Add<UILabel>("Label", tab.transform).text = text;
            Wire(tab.gameObject, shop, method);
            return tab;
        }
        shop.sprButtonPlayer = Tab("ButtonPlayer", "Player", "ShowPlayerData");
        shop.sprButtonWeapons = Tab("ButtonWeapons", "Weapons", "ShowWeapons");
        shop.sprButtonPowerUps = Tab("ButtonPowerUps", "Power-ups", "ShowPowerUps");
        // Spec example: "groupBuy:buttonCoin,buttonInapp" makes both buttons under groupBuy, and
        // "gridBuy=groupBuy" puts gridBuy on groupBuy itself. "groupBuy/buttonCoin:lbCoin" nests
        // lbCoin under that button, one level deeper.
        Fill(shop, "groupBuy:buttonCoin,buttonInapp gridBuy=groupBuy groupBuy/buttonCoin:lbCoin groupBuy/buttonInapp:lbInapp groupUse:buttonUse " +
            "groupWeapon:sprDamage,sprROF,sprRecoil,lbAmmoCount,lbUpgradeDesc,lbLevel,groupUpgrade groupWeapon/groupUpgrade:buttonUpgrade,lbAddUpgrade " +
            "groupWeapon/groupUpgrade/buttonUpgrade:lbUpgradePrice groupPowerUp:lbAmount,lbDesc groupSpecialBundle:lbLongDesc scrollView:grid");
        // Fill gives these fields as plain objects, so sprites are added here.
        shop.buttonCoin.AddComponent<UISprite>();
        shop.buttonUpgrade.AddComponent<UISprite>();
        Wire(shop.buttonCoin, shop, "BuyWithCoin");
        Wire(shop.buttonInapp, shop, "BuyWithInapp");
        Wire(shop.buttonUpgrade, shop, "UpgradeWeapon");
        Wire(shop.buttonUse, shop, "EquipWeapon");
        // This overload makes a new child to carry the button, here ShopItemUI/ButtonVideoCoins.
        Wire(shop.transform, "ButtonVideoCoins", shop, "WatchVideoGet250Coins");
        Wire(shop.transform, "ButtonClose", shop, "HideShop");
        // tip was not in the spec, so Fill made it directly under the shop; it starts hidden.
        Add<UILabel>("Label", shop.tip.transform).text = "Not enough coins";
        shop.tip.SetActive(false);

        OptionsUI options = s.optionsUI = Add<OptionsUI>("OptionsUI", ui, false);
        options.allLanguages = new[] { "English", "中文" };
        Wire(options.transform, "ButtonSound", options, "SoundButton");
        Wire(options.transform, "ButtonMusic", options, "MusicButton");
        Wire(options.transform, "ButtonPrevLanguage", options, "PrevLanguageButton");
        Wire(options.transform, "ButtonNextLanguage", options, "NextLanguageButton");
        Wire(options.transform, "ButtonMoreGames", options, "OnBtnClickMoreGame");
        Wire(options.transform, "ButtonRestore", options, "RestorePurchaseButton");
        Wire(options.transform, "ButtonClose", options, "ClickHide");

        DailyMissionUI missions = s.dailyMissionUI = Add<DailyMissionUI>("DailyMissionUI", ui, false);
        missions.controller = s.dailyMission;
        missions.items = new DailyMissionPrefab[3];
        // Three mission rows, each collecting through its own CollectPrize. Its collider goes on
        // the button sprite directly.
        for (int i = 0; i < 3; i++)
        {
            DailyMissionPrefab item = missions.items[i] = Add<DailyMissionPrefab>("Mission" + i, missions.transform);
            Fill(item, "sprButton:missionProgress");
            item.sprButton.gameObject.AddComponent<BoxCollider>();
            Wire(item.sprButton.gameObject, item, "CollectPrize");
        }
        // "tweener=" with nothing after it puts the field on the component's own object, because
        // an empty path is the object itself.
        Fill(missions, "tweener=");
        Wire(missions.transform, "ButtonClose", missions, "Hide");

        DailyRewardUI reward = s.dailyRewardUI = Add<DailyRewardUI>("DailyRewardUI", ui);
        reward.rewards = new[] { 100, 200, 300, 400, 500, 600, 1000 };
        // Seven reward amounts; the row objects come from UiPrefabs under a new Grid child.
        reward.rewardItems = UiPrefabs.DailyRewardRows(Go("Grid", reward.transform));
        Fill(reward, "tweener=");
        Wire(reward.transform, "ButtonCollect", reward, "Collect");

        MenuUI menu = s.menuUI = Add<MenuUI>("MenuUI", ui);
        menu.shopItem = shop;
        menu.shopCoin = s.shopCoinUI;
        menu.options = options;
        menu.achievements = missions;
        // The exit tweener lives on confirmExit itself. Its from value and the panel's scale are
        // zero, so it opens from nothing, and Buttons hides ButtonYes and ButtonNo until then.
        Fill(menu, "exitTweener=confirmExit");
        menu.exitTweener.from = menu.confirmExit.transform.localScale = Vector3.zero;
        menu.exitTweener.enabled = false;
        Add<UILabel>("Label", menu.confirmExit.transform).text = "Exit the game?";
        Wire(menu.confirmExit.transform, "ButtonYes", menu, "Exit");
        Wire(menu.confirmExit.transform, "ButtonNo", menu, "HideConfirmExit");
        // Makes a menu button that slides in from x -600 over half a second, with its label and
        // its Button on the same object.
        TweenPosition MenuButton(string name, string text, MonoBehaviour target, string method)
        {
            TweenPosition t = Add<TweenPosition>(name, menu.transform);
            t.gameObject.AddComponent<UILabel>().text = text;
            t.from = new Vector3(-600, 0, 0);
            t.duration = 0.5f;
            Wire(t.gameObject, target, method);
            return t;
        }

        IngameUI ig = s.ingameUI = Add<IngameUI>("IngameUI", ui);
        // Path makes panelInplay now. Fill later finds it by name instead of making a second one.
        Transform inplay = Path(ig.transform, "panelInplay");
        ig.sprHealthBar = new UISprite[4];
        ig.lbName = new UILabel[4];
        // Four health bar and name pairs, under Player1 to Player4.
        for (int i = 0; i < 4; i++)
        {
            Transform bar = Go("Player" + (i + 1), inplay);
            ig.sprHealthBar[i] = Add<UISprite>("HealthBar", bar);
            ig.lbName[i] = Add<UILabel>("Name", bar);
        }
        ig.gridPowerUps = Add<UIGrid>("gridPowerUps", inplay);
        // Count labels in the order Heal, Immortal, Freeze, one under each named child of the
        // grid.
        ig.lbPowerUpCount = new[] { "Heal", "Immortal", "Freeze" }.Select(n => Add<UILabel>("Count", Go(n, ig.gridPowerUps.transform))).ToArray();
        ig.lbTime = Add<UILabel>("lbTime", inplay);
        ig.lbTime.gameObject.AddComponent<TweenAlpha>().to = 0;
        ig.lbTime.gameObject.AddComponent<TweenScale>().from = Vector3.one * 2;
        // panelHowToPlay is made ahead of Fill, which reuses it for the field of that name.
        ig.center = Add<UICenterOnChild>("center", Path(ig.transform, "panelPregame/panelHowToPlay"));
        string[] guides = { "Drag the stick to run, up to jump, down to sit", "Hold attack to punch, or shoot a picked-up weapon", "Power-ups: heal, immortal, freeze the others" };
        ig.guideObjects = guides.Select((g, i) => { Transform t = Go("Guide" + (i + 1), ig.center.transform); t.gameObject.AddComponent<UILabel>().text = g; return t; }).ToArray();
        ig.selectWeaponPrefab = UiPrefabs.SelectWeaponRow();
        s.backpackUI = UiPrefabs.Backpack(inplay);
        Fill(ig, "panelPregame:panelHowToPlay,panelSelectWeapon howtoplayTweener=panelPregame/panelHowToPlay selectWeaponTweener=panelPregame/panelSelectWeapon " +
            "panelPregame/panelSelectWeapon:scrView panelPregame/panelSelectWeapon/scrView:grid panelInplay:lbMapName,lbWaveName panelPostGame:panelAdventure,panelEndless " +
            "panelPostGame/panelEndless:lbKill,lbHeadShot,lbWaves,lbTotalScore,lbCoin,x2CoinButton panelPostGame/panelEndless/x2CoinButton:lbx2Coin " +
            "panelPostGame/panelAdventure:lbKillA,lbTimeA,lbCoinA,lbWinOrLoose,buttonNextLevelA,x2CoinButtonA panelPostGame/panelAdventure/x2CoinButtonA:lbx2CoinA " +
            "pausePanel:sprSound,sprMusic,lbSound,lbMusic");
        // The pause panel starts hidden. Its sound and music controls also serve OptionsUI, below.
        ig.pausePanel.SetActive(false);
        Wire(ig.panelHowToPlay.transform, "ButtonPrev", ig, "PrevGuide");
        Wire(ig.panelHowToPlay.transform, "ButtonNext", ig, "NextGuide");
        Wire(ig.panelHowToPlay.transform, "ButtonPlay", ig, "ShowSelectWeapon");
        Wire(ig.panelSelectWeapon.transform, "ButtonStart", ig, "StartPlayGame");
        Wire(ig.x2CoinButton, ig, "x2Coin");
        Wire(ig.x2CoinButtonA, ig, "x2Coin");
        Wire(ig.buttonNextLevelA, ig, "NextLevel");
        Wire(ig.panelPostGame.transform, "ButtonReplay", ig, "Replay");
        Wire(ig.panelPostGame.transform, "ButtonMenu", ig, "ToMenu");
        Wire(ig.pausePanel.transform, "ButtonReplay", ig, "Replay");
        Wire(ig.pausePanel.transform, "ButtonMenu", ig, "ToMenu");
        // The pause panel's sound and music buttons call OptionsUI, which gets the pause panel's
        // sprites and labels as its second set.
        Wire(ig.pausePanel.transform, "ButtonSound", options, "SoundButton");
        Wire(ig.pausePanel.transform, "ButtonMusic", options, "MusicButton");
        options.sprSound2 = ig.sprSound;
        options.lbSound2 = ig.lbSound;
        options.sprMusic2 = ig.sprMusic;
        options.lbMusic2 = ig.lbMusic;
        // Runs after the second set is assigned, because Fill skips fields that already hold an
        // object.
        Fill(options, "tweener=");

        s.showDamage = Add<ShowDamage>("ShowDamage", ui);
        // A parentless damage label, registered as a prefab for ShowDamage to clone.
        UILabel sample = Add<UILabel>("Damage", null);
        sample.text = "-";
        sample.gameObject.AddComponent<TweenPosition>();
        sample.gameObject.AddComponent<TweenRotation>();
        sample.gameObject.AddComponent<TweenAlpha>().to = 0;
        Host.Prefab(sample.gameObject);
        Set(s.showDamage, "sampleLabel", sample);
        Set(s.showDamage, "moveAmount", new Vector2(60, 120));
        Set(s.showDamage, "rotateMin", -20f);
        Set(s.showDamage, "rotateMax", 20f);
        Set(s.showDamage, "duration", 1f);
        Set(s.showDamage, "gameMainCamera", s.mainCamera);

        // Created inactive, so its buttons are not tappable until it is shown.
        Controller ctrl = s.controller = Add<Controller>("Controller", inplay, false);
        GameJoystick joy = s.joystick = ctrl.moveJoystick = Add<GameJoystick>("Joystick", ctrl.transform);
        // The radius scales stick commands: "stick 1 0" drags 100 right.
        joy.radius = 100;
        joy.joyBackground = joy.gameObject.AddComponent<Image>();
        joy.joyBase = Add<Image>("Base", joy.transform);
        joy.joyButton = Add<Image>("Button", joy.transform);
        // The attack button is the only held button in this file; a bare hold runs its release
        // method.
        Wire(Add<UISprite>("ButtonAttack", ctrl.transform).gameObject, ctrl, "OnHoldButtonAttack").release = "OnReleaseButtonAttack";
        Wire(Add<UISprite>("ButtonHeal", ctrl.transform).gameObject, ctrl, "UseHealthPowerUp");
        Wire(Add<UISprite>("ButtonImmortal", ctrl.transform).gameObject, ctrl, "UseImmoPowerUp");
        Wire(Add<UISprite>("ButtonFreeze", ctrl.transform).gameObject, ctrl, "UseFreezePowerUp");
        // punchIcon and shootIcon become children of ButtonAttack.
        Fill(ctrl, "ButtonAttack:punchIcon,shootIcon");
        ctrl.punchIcon.AddComponent<UILabel>().text = "punch";
        ctrl.shootIcon.AddComponent<UILabel>().text = "shoot";

        // Game comes last, so every object it references already exists.
        Game game = s.game = Add<Game>("Game", null);
        game.AllowComputer = true;
        game.playerPrefab = fighter;
        game.mapPrefabs = maps;
        game.weaponPool = weapons;
        game.playerController = ctrl;
        game.menuUI = menu;
        game.ingameUI = ig;
        game.backpackUI = s.backpackUI;
        game.weaponSpawns = FightPrefabs.WeaponSpawns(Go("WeaponSpawns", null));
        game.playerColors = Colors;
        game.bgSprites = new[] { new Sprite("Background0"), new Sprite("Background1") };
        game.mapBackground = mapBackground;
        game.shopcoin = s.shopCoinUI;
        game.visualEffect = ve;
        game.dailyMission = s.dailyMission;
        game.language = s.language;
        game.explodingBox = FightPrefabs.ExplodingBox();
        game.damageDisplay = s.showDamage;
        game.adventureUI = s.adventureUI;
        game.buttonAdventure = MenuButton("ButtonAdventure", "Adventure", s.adventureUI, "Show");
        game.buttonEndless = MenuButton("ButtonEndless", "Endless", menu, "LoadEndless");
        game.buttonShop = MenuButton("ButtonShop", "Shop", menu, "OpenShop");
        game.buttonDailyMisson = MenuButton("ButtonDailyMission", "Daily missions", missions, "ShowPanel");
        game.settingButton = MenuButton("ButtonOptions", "Options", options, "ClickShow");
        game.coinTween = MenuButton("ButtonCoin", "+", s.shopCoinUI, "Show");
        game.exitTween = MenuButton("ButtonExit", "Exit", menu, "ShowConfirmExit");
        game.pauseTweener = ig.pausePanel.AddComponent<TweenScale>();
        game.pauseTweener.from = Vector3.one * 0.5f;
        game.joystickObject = joy.gameObject;
        Wire(Add<UISprite>("ButtonPause", inplay).gameObject, game, "PauseGame");
        Wire(ig.pausePanel.transform, "ButtonResume", game, "ResumeGame");

        // The daily mission notice sits on the daily mission menu button and fades in from alpha
        // 0.
        TweenAlpha notice = s.dailyMission.tweener = Add<TweenAlpha>("Notice", game.buttonDailyMisson.transform);
        notice.gameObject.AddComponent<UILabel>().text = "!";
        notice.from = 0;
        // Back references to Game go in once it exists. The controller's field is private, hence
        // Set.
        menu.game = ig.game = ve.game = game;
        Set(ctrl, "game", game);
        ve.topPanel = new[] { shop.gameObject, options.gameObject, missions.gameObject, reward.gameObject, s.adventureUI.gameObject };

        // Loading comes last, once every reference is in place.
        Host.Load();
        return s;
    }

    static Transform Go(string name, Transform parent)
    {
        GameObject go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent, false);
        return go.transform;
    }

    /// <summary>
    /// SetActive comes before AddComponent, so with active false the component is added to an
    /// already inactive object.
    /// </summary>
    static T Add<T>(string name, Transform parent, bool active = true) where T : Component
    {
        Transform t = Go(name, parent);
        t.gameObject.SetActive(active);
        return t.gameObject.AddComponent<T>();
    }

    /// <summary>
    /// Returns the Button so callers can set release or rows.
    /// </summary>
    internal static Button Wire(GameObject go, MonoBehaviour target, string method)
    {
        Button button = go.AddComponent<Button>();
        button.target = target;
        button.method = method;
        return button;
    }

    internal static Button Wire(Transform parent, string name, MonoBehaviour target, string method)
    {
        return Wire(Go(name, parent).gameObject, target, method);
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Finds or makes the child at path ("a/b"); "" is t itself.
    /// </summary>
    static Transform Path(Transform t, string path)
    {
        // Find reuses an existing child of that name and Go makes a missing one, so repeated paths
        // never duplicate. Empty parts such as in "a//b" are skipped.
        foreach (string n in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
        {
            t = t.Find(n) ?? Go(n, t);
        }
        return t;
    }

    /// <summary>
    /// Fills each still empty serialized field of an engine or UI type (GameObject, Transform,
    /// UILabel, TweenScale, ...) with a child object named after the field. spec places them:
    /// "a/b:f1,f2" makes f1 and f2 children of a/b; "f=a/b" puts f on a/b itself.
    /// </summary>
    static void Fill(Component c, string spec = "")
    {
        // under maps a field to the path of its parent, and on maps a field to the path of the
        // object it sits on.
        var under = new Dictionary<string, string>();
        var on = new Dictionary<string, string>();
        foreach (string e in spec.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            string[] kv = e.Split('=');
            // Entries with "=" go to on. Any other entry must have the "a/b:f1,f2" form.
            if (kv.Length == 2) on[kv[0]] = kv[1];
            else foreach (string f in e.Split(':')[1].Split(',')) under[f] = e.Split(':')[0];
        }
        // Climbs from the runtime type up to, but not including, MonoBehaviour, so fields declared
        // in the script's own base classes are filled too.
        for (Type t = c.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                Type ft = f.FieldType;
                // Skips fields the engine would not serialize, types not defined in GameObject's
                // assembly, abstract types, and fields already holding an object. The cast to
                // Object makes the null check use the engine Object comparison.
                if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(HideInInspector)) || ft.Assembly != typeof(GameObject).Assembly
                    || !(ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft)) || ft.IsAbstract || (Object)f.GetValue(c) != null)
                {
                    continue;
                }
                // Example: lbCoin with an under entry of groupBuy/buttonCoin lands at
                // groupBuy/buttonCoin/lbCoin. An unlisted field such as tip lands directly under
                // the component's object.
                GameObject go = (on.TryGetValue(f.Name, out string at) ? Path(c.transform, at)
                    : Path(c.transform, (under.TryGetValue(f.Name, out string p) ? p + "/" : "") + f.Name)).gameObject;
                // GameObject and Transform fields take the object itself or its transform. Other
                // component fields reuse a component of that type already on the object, or add
                // one.
                f.SetValue(c, ft == typeof(GameObject) ? go : ft == typeof(Transform) ? go.transform : (object)(go.GetComponent(ft) ?? go.AddComponent(ft)));
            }
        }
    }
}
