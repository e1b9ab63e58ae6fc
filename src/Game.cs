/*
 * Runs a four-character arena match from the main menu through to the result screen. LoadGameplay
 * records the mode and level, then StartNewGame clears the previous round and builds characters,
 * map and session. TouchToStartGame starts the countdown, and AfterCount unfreezes everyone and
 * turns on weapon drops. OnStickmanDie either ends the match through EndGame and coroEndgame or,
 * in endless mode, moves to the next wave through coroNextWave, which calls CreateSession again.
 * The shared state that all of these read and reset is the players array (index 0 is the human),
 * the weaponCreated and createdBox lists, and the allowSpawn flag with its countdown timers.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Game : MonoBehaviour
{
    /// <summary>
    /// ADVENTURE picks its map and enemy health from adventureID and levelID and records stars.
    /// ENDLESS repeats waves whose enemy health grows with gameSession.sessionCount.
    /// </summary>
    public enum GameplayMode { ADVENTURE, ENDLESS };
    /// <summary>
    /// Assigned in Awake, so other scripts can reach the active Game only after Awake has run.
    /// </summary>
    public static Game instance;
    [Header("Prefabs")]
    public CharacterInformation playerPrefab;
    public Map[] mapPrefabs;
    public Weapon[] weaponPool;

    [Header("References")]
    [SerializeField]
    GameSession gameSession;
    /// <summary>
    /// Always four slots once a game starts. Slot 0 is the human-controlled character and slots 1–3
    /// are computer-controlled. SpawnPlayers fills them again for every new game.
    /// </summary>
    public CharacterInformation[] players;
    Map playingMap;
    /// <summary>
    /// Counts living characters across all four slots, the human included. Together with a check
    /// that the human is alive, a result of 1 therefore means all three computers are dead. It
    /// expects every slot to hold a character.
    /// </summary>
    private int AlivePlayers
    {
        // return alive player
        get
        {
            int result = 0;
            foreach (CharacterInformation player in players)
            {
                if (player.isAlive == true)
                {
                    result += 1;
                }
            }
            return result;
        }
    }
    public Controller playerController;

    /// <summary>
    /// Set to the map's first spawn position each time StartNewGame runs.
    /// </summary>
    public Vector3 fuhuoPos;
    /// <summary>
    /// Seconds between ground weapon drops; StartNewGame passes it to coroSpawnWeapon.
    /// </summary>
    public float reDropTime = 18f;
    /// <summary>
    /// Countdown for the next exploding box. AfterCount resets it to 5 before starting the box
    /// coroutine, so the first box falls about five seconds in.
    /// </summary>
    float sinceSpawnBox = 5f;
    public bool AllowComputer = false;

    /// <summary>
    /// Handles kept so that a running coroutine can be stopped before it is restarted.
    /// StopAllCoroutines in LoadMenu and StartNewGame halts them but leaves these references set.
    /// </summary>
    Coroutine countCoro, endgameCoro, nextGameCoro, worldFreezeCoro, spawnWeaponCoro, SpawnExplodingBoxCoro;
    public MenuUI menuUI;
    public IngameUI ingameUI;
    public BackpackUI backpackUI;
    /// <summary>
    /// Every weapon made by SpawnWeapon, whether held or on the ground. It is emptied by ClearOlds
    /// and between endless waves.
    /// </summary>
    List<Weapon> weaponCreated;
    /// <summary>
    /// The last batch of ground drops. coroSpawnWeapon destroys the ones nobody picked up before it
    /// drops the next batch.
    /// </summary>
    List<Weapon> previousSpawn;
    public Transform[] weaponSpawns;

    public Color[] playerColors;
    public Sprite[] bgSprites;
    public UI2DSprite mapBackground;

    public ShopCoinUI shopcoin;
    public bool inGameplay;
    public MenuVisualEffectController visualEffect;

    public DailyMissionController dailyMission;
    public GameLanguguage language;
    public GameObject explodingBox;
    /// <summary>
    /// Exploding boxes spawned this round, destroyed in ClearOlds and at the start of each new
    /// wave.
    /// </summary>
    List<GameObject> createdBox;
    public ShowDamage damageDisplay;

    // Gameplay parameters
    public GameplayMode playingMode;
    /// <summary>
    /// Indexes into Storage.instance.adventures and that adventure's connectedPrefabID array.
    /// </summary>
    int adventureID, levelID;
    public bool isWinAdventureMode;
    /// <summary>
    /// Both are taken from Time.time: the start in AfterCount and the end in EndGame.
    /// </summary>
    public float timeStartAdventure, timeEndAdventure;
    public AdventureUI adventureUI;

    public TweenPosition buttonAdventure;
    public TweenPosition buttonEndless;
    public TweenPosition buttonShop;
    public TweenPosition buttonDailyMisson;
    public TweenPosition settingButton;
    public TweenPosition coinTween;

    public TweenPosition exitTween;

    /// <summary>
    /// Limits the rewarded-continue offer to once per session. CreateSession clears it.
    /// </summary>
    bool alreadyShowRespawn;

    public TweenScale pauseTweener;
    public GameObject joystickObject;

    /// <summary>
    /// The lists are created here, before Start calls LoadMenu and ClearOlds iterates them. The
    /// four player slots begin as null, and ClearOlds skips null slots.
    /// </summary>
    void Awake()
    {
        instance = this;
        gameSession = new GameSession();
        players = new CharacterInformation[4];
        weaponCreated = new List<Weapon>();
        previousSpawn = new List<Weapon>();
        createdBox = new List<GameObject>();
        shopcoin.ShowCoinTopRight(true);
    }

    void Start()
    {
        Application.targetFrameRate = 60;
        // true delays the menu button tweens by half a second.
        LoadMenu(true);
    }

    void Update()
    {
        // cheat code
        if (Input.GetKeyDown(KeyCode.H))
        {
            // Deals 1000 damage to each computer with the human as attacker, so the kill mission
            // and OnStickmanDie react as they would to real kills.
            players[1].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info);
            players[2].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info);
            players[3].GetComponent<CharacterHealth>().TakeDamage(1000, playerController.info);
        }
        if(Input.GetKeyDown(KeyCode.O))
        {
            // A random pool index is passed as the weapon id. SpawnWeapon matches by id, so
            // nothing spawns when no weapon carries that id.
            SpawnWeapon(Random.Range(0, weaponPool.Length), playerController.info, Vector3.zero, true);
        }
    }

    /// <summary>
    /// Countdown to the next weapon drop. AfterCount sets it to 0 so the first drop lands as soon
    /// as the fight starts.
    /// </summary>
    float sinceSpawnWeapon;
    /// <summary>
    /// Gates weapon drops: false before the countdown ends and during wave transitions, true from
    /// AfterCount on.
    /// </summary>
    bool allowSpawn;

    /// <summary>
    /// Removes the death handlers that SpawnPlayers attached, skipping empty slots.
    /// </summary>
    void OnDestroy()
    {
        if (players == null)
        {
            return;
        }
        foreach (CharacterInformation obj in players)
        {
            if (obj != null)
            {
                obj.GetComponent<CharacterHealth>().OnStickmanDie -= OnStickmanDie;
            }
        }
    }

    /// <summary>
    /// The ids and mode are stored before StartNewGame because SpawnPlayers and StartNewGame read
    /// them for enemy health and map choice.
    /// </summary>
    public void LoadGameplay(GameplayMode mode, int adventureID, int levelID)
    {
        this.adventureUI.Hide();

        this.adventureID = adventureID;
        this.levelID = levelID;
        this.playingMode = mode;

        // Switch zone
        this.visualEffect.Hide();
        this.menuUI.Hide();
        this.ingameUI.Show();

        this.StartNewGame();
    }

    public void LoadMenu(bool start)
    {
        // bgSprites[1] is the menu background; SpawnMap later swaps in the map's own sprite.
        mapBackground.sprite2D = bgSprites[1];
        this.adventureUI.Hide();
        this.inGameplay = false;
        shopcoin.ShowCoinTopRight(true);
        // Coroutines stop before ClearOlds so that drop, box and end-game routines cannot act on
        // objects that are being destroyed.
        StopAllCoroutines();
        ClearOlds();

        menuUI.Show();
        ingameUI.Hide();
        visualEffect.Show(start);

        // Invoke by method name: the call works only while a method called CheckMissions exists on
        // dailyMission.
        dailyMission.Invoke("CheckMissions", 0.1f);

        if (start)
        {
            Invoke("ShowMenuButtons", 0.5f);
        }
        else
        {
            ShowMenuButtons();
        }
    }

    public void ShowMenuButtons()
    {
        // Each tween is rewound before PlayForward, so the buttons slide in again every time the
        // menu is shown.
        buttonAdventure.ResetToBeginning();
        buttonEndless.ResetToBeginning();
        buttonShop.ResetToBeginning();
        buttonDailyMisson.ResetToBeginning();
        settingButton.ResetToBeginning();
        coinTween.ResetToBeginning();
        exitTween.ResetToBeginning();

        buttonAdventure.PlayForward();
        buttonEndless.PlayForward();
        buttonShop.PlayForward();
        buttonDailyMisson.PlayForward();
        settingButton.PlayForward();
        coinTween.PlayForward();
        exitTween.PlayForward();
    }

    /// <summary>
    /// Determines whether this instance can have next level.
    /// </summary>
    /// <returns><c>true</c> if this instance can have next level; otherwise, <c>false</c>.</returns>
    public bool CanHaveNextLevel()
    {
        // The result is false only on the last level of the last adventure. For example, with 3
        // adventures of 5 levels each, adventureID 2 and levelID 4 make both checks false.
        // hasAdventureLeft alone is enough whenever a later adventure exists.
        bool hasAdventureLeft = adventureID < Storage.instance.adventures.Count - 1;
        bool hasLevelLeft = levelID < Storage.instance.adventures[adventureID].connectedPrefabID.Length - 1;
        return (hasAdventureLeft || hasLevelLeft);
    }

    /// <summary>
    /// A next level counts as unlocked when its stored star value is above -1. SetStarAndUnlockNext
    /// writes 0 to unlock a level. Past the end of an adventure, the next level is level 0 of the
    /// following adventure.
    /// </summary>
    public bool IsNextLevelUnlocked()
    {
        int testLevel = levelID + 1;
        int testAdventure = adventureID;
        if (testLevel >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            //last
            if (testAdventure >= Storage.instance.adventures.Count - 1)
            {
                return false;
            }
            //next
            testLevel = 0;
            testAdventure++;

            return PersistenData.GetAdventureStars(testAdventure)[testLevel] > -1;
        }
        else
        {
            return PersistenData.GetAdventureStars(testAdventure)[testLevel] > -1;
        }
    }

    public void SetStarAndUnlockNext(int star)
    {
        // The star is saved first, so the total counted below already includes the level just
        // finished.
        PersistenData.SetLevelStar(adventureID, levelID, star);

        // get next level
        int testLevel = levelID + 1;
        int testAdventure = adventureID;
        if (testLevel >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            //last
            if (testAdventure >= Storage.instance.adventures.Count - 1)
            {
                return;
            }

            // Crossing into the next adventure requires the star total over all adventures to
            // reach its requiredStars. With 14 stars and 15 required, level 0 stays locked.
            int allStar = 0;
            for(int i = 0; i < Storage.instance.adventures.Count; i++)
            {
                allStar += PersistenData.GetAdventureStarCount(i);
            }

            //next
            testLevel = 0;
            testAdventure++;

            //check if we can unlock
            Debug.Log("all: " + allStar);
            Debug.Log("req: " + Storage.instance.adventures[testAdventure].requiredStars);
            if (allStar >= Storage.instance.adventures[testAdventure].requiredStars)
            {
                Debug.Log("unlock!");
                PersistenData.SetLevelStar(testAdventure, testLevel, 0);
            }
            else
            {
                Debug.Log("notunlocknow!");
            }
        }
        else
        {
            // Within the same adventure, the next level is always unlocked by writing 0 stars.
            PersistenData.SetLevelStar(testAdventure, testLevel, 0);
        }
    }

    public void NextLevel()
    {
        // Moving past the last level of an adventure wraps to level 0 of the next adventure.
        levelID++;
        if (levelID >= Storage.instance.adventures[adventureID].connectedPrefabID.Length)
        {
            //next adventure
            if (adventureID >= Storage.instance.adventures.Count - 1)
            {
                // roll back to previous, didnt do anything
                return;
            }
            levelID = 0;
            adventureID++;
        }
    }

    /// <summary>
    /// Drops one box every delayTime seconds while it runs. Each box appears at x 0, y 6, and a z
    /// picked by the int overload of Random.Range, so z is from -10 to 9. AfterCount starts it, and
    /// coroEndgame and coroNextWave stop it.
    /// </summary>
    IEnumerator coroSpawnExplodingBox(float delayTime)
    {
        while (true)
        {
            if (sinceSpawnBox <= 0)
            {
                sinceSpawnBox = delayTime;
                GameObject newBox = Instantiate(explodingBox, new Vector3(0, 6, Random.Range(-10, 10)), Quaternion.identity);
                createdBox.Add(newBox);
            }
            sinceSpawnBox -= Time.deltaTime;
            yield return new WaitForFixedUpdate(); // wait until fixed update to avoid overload;
        }
    }

    /// <summary>
    /// Clears the olds.
    /// </summary>
    void ClearOlds()
    {
        // Works with the null slots Awake leaves. The array keeps references to destroyed
        // characters, and Unity's null check treats those as null later.
        foreach (CharacterInformation info in players)
        {
            if (info != null && info.gameObject != null)
            {
                Destroy(info.gameObject);
            }
        }
        foreach (Weapon wp in weaponCreated)
        {
            if (wp != null && wp.gameObject != null)
            {
                Destroy(wp.gameObject);
            }
        }
        weaponCreated.Clear();
        foreach (GameObject obj in createdBox)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        createdBox.Clear();

        // Removes the previous map so a new game or the menu never shows two maps.
        if (playingMap != null && playingMap.gameObject != null)
        {
            Destroy(playingMap.gameObject);
        }
    }

    /// <summary>
    /// Starts the new game.
    /// </summary>
    public void StartNewGame()
    {
        // Order matters here. Saved items fill the backpack, and the controller is reactivated
        // because coroEndgame turns it off. The old round and its coroutines are cleared before
        // anything new spawns. CreateSession needs both the players and the map id, and spawn
        // positions can be read only after CreateSession has built the map.
        inGameplay = true;
        isWinAdventureMode = false;

        List<int> loadBackPackIDs = new List<int>();
        foreach (Weapon weapon in weaponPool)
        {
            if (PersistenData.checkHasItem(weapon.PrefKey) == true)
            {
                loadBackPackIDs.Add(weapon.id);
            }
        }
        backpackUI.InitBackPack(loadBackPackIDs);

        playerController.gameObject.SetActive(true);
        shopcoin.ShowCoinTopRight(false);
        ClearOlds();
        StopAllCoroutines();
        ingameUI.ShowPreGame();
        SpawnPlayers();
        // ResetSessionData is called first, and in adventure mode its map id is then overwritten
        // with the level's connected prefab.
        gameSession.ResetSessionData(mapPrefabs);
        if (playingMode == GameplayMode.ADVENTURE)
        {
            gameSession.currentMapID = Storage.instance.adventures[adventureID].connectedPrefabID[levelID];
        }
        CreateSession();

        // Each character's tweener object is moved to the matching spawn point. The map needs at
        // least four spawnPosition entries.
        players[0].tweener.transform.position = playingMap.spawnPosition[0].position;
        players[1].tweener.transform.position = playingMap.spawnPosition[1].position;
        players[2].tweener.transform.position = playingMap.spawnPosition[2].position;
        players[3].tweener.transform.position = playingMap.spawnPosition[3].position;

        Debug.LogError("pos   " + playingMap.spawnPosition[0].position);

        fuhuoPos = playingMap.spawnPosition[0].position;

        ingameUI.ShowPowerUpCount();
        // allowSpawn is set to false right after, so this coroutine waits idle until AfterCount
        // allows drops.
        spawnWeaponCoro = StartCoroutine(coroSpawnWeapon(reDropTime));
        allowSpawn = false;
    }

    /// <summary>
    /// Spawns the players.
    /// </summary>
    void SpawnPlayers()
    {
        // Spawn
        for (int i = 0; i < 4; i++)
        {
            // All four characters come from one prefab at the origin and are told apart by name,
            // color, layer and controller.
            players[i] = Instantiate(playerPrefab, Vector3.zero, Quaternion.identity);
            players[i].GetComponent<CharacterHealth>().OnStickmanDie += OnStickmanDie;
            players[i].GetComponent<CharacterHealth>().sprHealthBar = ingameUI.sprHealthBar[i];

            string name;
            if (i == 0)
            {
                name = language.UsingPack["youhere"].Value;
            }
            else
            {
                // Computer names get numbers 2 to 4 from i + 1, after the localized "enemyhere"
                // text.
                name = language.UsingPack["enemyhere"].Value + " " + (i + 1);
            }
            players[i].name = name;
            ingameUI.lbName[i].text = name;
            players[i].SetColor(playerColors[i]);
            // The health bar takes the player's color at alpha 160/255, about 63%.
            ingameUI.sprHealthBar[i].color = new Color(playerColors[i].r, playerColors[i].g, playerColors[i].b, 160.0f / 255.0f);
            ingameUI.lbName[i].color = playerColors[i];
        }

        // Adjust layer
        SetCharacterLayer(players[0].gameObject, 9);
        SetCharacterLayer(players[1].gameObject, 10);
        SetCharacterLayer(players[2].gameObject, 11);
        SetCharacterLayer(players[3].gameObject, 12);

        // Set gameplay logic
        playerController.SetControl(players[0], this);
        // The human's AI is always off. Computer AI runs only when AllowComputer is true. Each
        // computer receives the whole array, its own entry included.
        players[0].GetComponent<AIController>().enabled = false;
        players[1].GetComponent<AIController>().enabled = AllowComputer;
        players[1].GetComponent<AIController>().RegisterEnemies(players);
        players[2].GetComponent<AIController>().enabled = AllowComputer;
        players[2].GetComponent<AIController>().RegisterEnemies(players);
        players[3].GetComponent<AIController>().enabled = AllowComputer;
        players[3].GetComponent<AIController>().RegisterEnemies(players);
        // The damage multiplier of 0.75 is set on the human only.
        players[0].GetComponent<CharacterHealth>().damageReduceMultiplier = 0.75f;
        if (playingMode == GameplayMode.ENDLESS)
        {
            // Apply default health
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(240);
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(150);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(150);
        }
        else if (playingMode == GameplayMode.ADVENTURE)
        {
            // Apply default health
            players[0].GetComponent<CharacterHealth>().SetMaxHealth(175f);
            // Enemy health in adventure mode grows by 7 per adventure index: adventureID 3 gives
            // 100 + 21 = 121.
            players[1].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
            players[2].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
            players[3].GetComponent<CharacterHealth>().SetMaxHealth(100 + adventureID * 7);
        }
    }

    /// <summary>
    /// Sets the character layer.
    /// </summary>
    /// <param name="targetObject">Target object.</param>
    /// <param name="layerMask">Layer mask.</param>
    public void SetCharacterLayer(GameObject targetObject, LayerMask layerMask)
    {
        targetObject.layer = layerMask;
        if (targetObject.transform.childCount > 0)
        {
            for (int i = 0; i < targetObject.transform.childCount; i++)
            {
                SetCharacterLayer(targetObject.transform.GetChild(i).gameObject, layerMask);
            }
        }
    }

    /// <summary>
    /// Spawns the weapon.
    /// </summary>
    /// <param name="weaponID">Weapon I.</param>
    public Weapon SpawnWeapon(int weaponID, CharacterInformation holder, Vector3 position, bool forcePick)
    {
        // Linear search by id, where the first match wins. With a holder, the weapon is handed
        // over through PickupWeapon. Without one, it gets torque as a ground drop. If no weapon
        // has the id, the method returns null and creates nothing.
        foreach (Weapon weapon in weaponPool)
        {
            if (weapon.id == weaponID)
            {
                Weapon wp = Instantiate(weapon, position, Quaternion.Euler(0f, 90f, 0f));
                if (holder != null)
                {
                    holder.GetComponent<CharacterFighting>().PickupWeapon(wp, forcePick);
                }
                else
                {
                    // will be used if spawn on the ground
                    wp.body.AddTorque(Vector3.right * 1000000, ForceMode.Acceleration);
                }
                // Tracked so that ClearOlds and coroNextWave can destroy it later.
                weaponCreated.Add(wp);
                return wp;
            }
        }

        return null;
    }

    /// <summary>
    /// Creates the session.
    /// </summary>
    void CreateSession()
    {
        // Adventure mode respawns everyone with the health SpawnPlayers set. In endless mode,
        // computers get 150 plus 11 per completed wave, capped at 100 extra: sessionCount 3 gives
        // 183, and sessionCount 10 gives 250.
        if (playingMode == GameplayMode.ADVENTURE)
        {
            players[0].GetComponent<CharacterHealth>().Respawn();
            players[1].GetComponent<CharacterHealth>().Respawn();
            players[2].GetComponent<CharacterHealth>().Respawn();
            players[3].GetComponent<CharacterHealth>().Respawn();
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            float amount = Mathf.Clamp(gameSession.sessionCount * 11f, 0, 100);
            players[0].GetComponent<CharacterHealth>().Respawn();
            players[1].GetComponent<CharacterHealth>().Respawn(150 + amount);
            players[2].GetComponent<CharacterHealth>().Respawn(150 + amount);
            players[3].GetComponent<CharacterHealth>().Respawn(150 + amount);
        }

        players[1].GetComponent<AIController>().ResetDelay();
        players[2].GetComponent<AIController>().ResetDelay();
        players[3].GetComponent<AIController>().ResetDelay();

        // Title naming
        if (playingMode == GameplayMode.ADVENTURE)
        {
            string adventureName = language.UsingPack["adventure" + adventureID].Value;
            string levelName = language.UsingPack["level"].Value + " " + (levelID + 1);
            ingameUI.lbWaveName.text = (adventureName + "-" + levelName);
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            // The wave number shown is sessionCount + 1, so the first wave reads as 1.
            ingameUI.lbWaveName.text = "第" + (gameSession.sessionCount + 1) + language.UsingPack["wavethis"].Value;
        }

        // Hidden until AfterCount shows it again after the countdown.
        playerController.HideController();

        // randomize next map
        SpawnMap(gameSession.currentMapID);

        alreadyShowRespawn = false;
    }

    /// <summary>
    /// Spawns a map
    /// </summary>
    /// <param name="mapID">Map I.</param>
    void SpawnMap(int mapID)
    {
        if (playingMap != null)
        {
            Destroy(playingMap.gameObject);
        }
        foreach (Map map in mapPrefabs)
        {
            if (map.id == gameSession.currentMapID)
            {
                playingMap = Instantiate(map, Vector3.zero, Quaternion.identity);
                mapBackground.sprite2D = bgSprites[playingMap.backgroundID];
            }
        }
    }

    /// <summary>
    /// Count down before gameplay start
    /// </summary>
    /// <returns>The count.</returns>
    /// <param name="waitTime">Wait time.</param>
    IEnumerator coroCount(float waitTime)
    {
        ingameUI.ShowTime("3", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("2", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime("1", 0.5f);
        yield return new WaitForSeconds(waitTime);
        ingameUI.ShowTime(language.UsingPack["fight"].Value, 0.5f);
        yield return new WaitForSeconds(0.5f);
        AfterCount();
        ingameUI.ShowTime(string.Empty, 0.5f);
    }

    /// <summary>
    /// After count.
    /// </summary>
    void AfterCount()
    {
        // Releases the characters that were frozen until the countdown finished.
        players[0].DeFreeze();
        players[1].DeFreeze();
        players[2].DeFreeze();
        players[3].DeFreeze();

        // PersistenData.UsingWeapon of -1 means no chosen weapon. It is equipped only while waves
        // is 0, so only at the start of a run and not on later endless waves.
        if (PersistenData.UsingWeapon != -1 && playerController.info.waves == 0)
        {
            SpawnWeapon(PersistenData.UsingWeapon, players[0], Vector3.zero, true);
        }

        playerController.ShowController();
        allowSpawn = true;
        sinceSpawnWeapon = 0f;

        if (playingMode == GameplayMode.ADVENTURE)
        {
            timeStartAdventure = Time.time;
        }

        // Each round has a 15% chance of the exploding box coroutine, with a box every 1.5
        // seconds.
        if (Random.Range(0f, 100f) < 15f)
        {
            sinceSpawnBox = 5f;
            SpawnExplodingBoxCoro = StartCoroutine(coroSpawnExplodingBox(1.5f));
        }
    }

    void OnStickmanDie(CharacterInformation caller, CharacterInformation attacker)
    {
        // Kill progress counts only when the human kills another character, not on suicide or
        // environmental death.
        if (attacker != null && attacker != caller)
        {
            if (attacker == playerController.info)
            {
                dailyMission.AddMissionProgress(MissionType.Kill, 1);
            }
        }

        // When the human dies, the respawn offer comes after half a second. When the computers are
        // all dead and the human is alive, adventure mode wins and ends the match, while endless
        // mode restarts the next-wave coroutine.
        if (playingMode == GameplayMode.ADVENTURE)
        {
            // player dead
            if (caller == playerController.info)
            {
                isWinAdventureMode = false;
                Invoke("ShowCallRespawn", 0.5f);
                return;
            }
            // computer dead
            else if (AlivePlayers <= 1 && playerController.info.isAlive == true)
            {
                isWinAdventureMode = true;
                EndGame();
            }
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            // player dead
            if (caller == playerController.info)
            {
                Invoke("ShowCallRespawn", 0.5f);
                return;
            }
            // computer dead
            else if (AlivePlayers <= 1 && playerController.info.isAlive == true)
            {
                if (nextGameCoro != null)
                {
                    StopCoroutine(nextGameCoro);
                }
                nextGameCoro = StartCoroutine(coroNextWave());
            }
        }


    }

    public void ShowCallRespawn()
    {
        // The continue offer appears only if a rewarded ad is ready and it has not been offered
        // this session. Otherwise the game ends at once.
        if (FindObjectOfType<GOAD>().IsRewardedReady() && !alreadyShowRespawn)
        {
            alreadyShowRespawn = true;
            foreach (CharacterInformation player in players)
            {
                // Everyone is frozen while the panel is open. Accepting revives the human and
                // unfreezes all; refusing ends the game.
                player.Freeze(true);
            }
            playerController.HideController();

            UnityEngine.Events.UnityEvent onAgreeUnity = new UnityEngine.Events.UnityEvent();
            onAgreeUnity.AddListener(() => {
                playerController.Revive();

                FindObjectOfType<WatchVideoContinue>().HidePanel();
                foreach (CharacterInformation player in players)
                {
                    player.DeFreeze();
                }
            });

            UnityEngine.Events.UnityEvent onRefuseUnity = new UnityEngine.Events.UnityEvent();
            onRefuseUnity.AddListener(() => {
                // end game nah
                EndGame();
                FindObjectOfType<WatchVideoContinue>().HidePanel();
            });

            FindObjectOfType<WatchVideoContinue>().ShowPanel(onAgreeUnity, onRefuseUnity);
        }
        else
        {
            EndGame();
        }
    }

    /// <summary>
    /// Does the same as the accept action in ShowCallRespawn, for callers outside that panel.
    /// </summary>
    public void Revive()
    {
        playerController.Revive();

        FindObjectOfType<WatchVideoContinue>().HidePanel();
        foreach (CharacterInformation player in players)
        {
            player.DeFreeze();
        }
    }

    /// <summary>
    /// End the game
    /// </summary>
    void EndGame()
    {
        // Characters are unfrozen so they are not left frozen from the continue panel when the
        // match ends.
        foreach (CharacterInformation player in players)
        {
            player.DeFreeze();
        }

        if (playingMode == GameplayMode.ADVENTURE)
        {
            timeEndAdventure = Time.time;
            // In adventure mode the end time is taken here, so the play time is timeEndAdventure
            // minus timeStartAdventure.
            playerController.info.GetComponent<CharacterHealth>().EndingGame = true;
        }
        playerController.info.GetComponent<CharacterStep>().StopRunAnimation();
        if (endgameCoro != null)
        {
            StopCoroutine(endgameCoro);
        }

		// Any earlier end-game coroutine is stopped first, so only one ending sequence runs.
		endgameCoro = StartCoroutine(coroEndgame());
    }

    /// <summary>
    /// Coroutine ending the game, with interval time
    /// </summary>
    /// <returns>The endgame.</returns>
    IEnumerator coroEndgame()
    {
        // Stops box and weapon drops, shows the result text for 3 seconds and removes flying
        // bullets. It turns off the controller, which StartNewGame turns back on. After 2.5 scaled
        // seconds it shows an interstitial ad and the post-game UI.
        if (SpawnExplodingBoxCoro != null)
        {
            StopCoroutine(SpawnExplodingBoxCoro);
        }

        if (playingMode == GameplayMode.ADVENTURE)
        {
            if (isWinAdventureMode == true)
            {
                ingameUI.ShowTime(language.UsingPack["youwin"].Value, 3f);
            }
            else
            {
                ingameUI.ShowTime(language.UsingPack["youloose"].Value, 3f);
            }
        }
        else if (playingMode == GameplayMode.ENDLESS)
        {
            ingameUI.ShowTime(language.UsingPack["gameover"].Value, 3f);
        }

        if (spawnWeaponCoro != null)
        {
            StopCoroutine(spawnWeaponCoro);
        }


        foreach (Bullet obj in FindObjectsOfType<Bullet>())
        {
            if (obj != null && obj.gameObject != null)
            {
                Destroy(obj.gameObject);
            }
        }

        playerController.gameObject.SetActive(false);

        yield return new WaitForSeconds(2.5f);

        //showinterstial
        FindObjectOfType<GOAD>().ShowInterstial();

        ingameUI.ShowTime(string.Empty, 0.5f);
        ingameUI.ShowPostGame();
        shopcoin.ShowCoinTopRight(true);
        inGameplay = false;
    }

    /// <summary>
    /// Coroutine continue next wave
    /// </summary>
    /// <returns>The next game.</returns>
    IEnumerator coroNextWave()
    {
        if (SpawnExplodingBoxCoro != null)
        {
            StopCoroutine(SpawnExplodingBoxCoro);
        }

        foreach (GameObject obj in createdBox)
        {
            if (obj != null)
            {
                Destroy(obj);
            }
        }
        createdBox.Clear();

        dailyMission.AddMissionProgress(MissionType.ClearWave, 1);

        // The message key is picked at random from donewavecall0 to donewavecall5.
        ingameUI.ShowTime(language.UsingPack["donewavecall" + Random.Range(0, 6)].Value, .5f);
        Time.timeScale = 0.5f;
        // fixedDeltaTime is halved together with timeScale, so physics still steps about 60 times
        // per real second during the slow motion.
        Time.fixedDeltaTime = 0.5f / 60f;
        playerController.info.waves++;
        allowSpawn = false;

        // A realtime wait keeps the slow motion at one real second. A scaled wait of 1 would last
        // two real seconds at timeScale 0.5.
        yield return new WaitForSecondsRealtime(1f);
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 1f / 60f;
        foreach (Bullet obj in FindObjectsOfType<Bullet>())
        {
            if (obj != null && obj.gameObject != null)
            {
                Destroy(obj.gameObject);
            }
        }
        // Each character drops its weapon before all weapons are destroyed, so no character is
        // left holding a destroyed weapon.
        foreach (CharacterInformation info in players)
        {
            info.GetComponent<CharacterFighting>().DropWeapon();
            info.Freeze(false);
        }
        foreach (Weapon wp in weaponCreated)
        {
            if (wp != null && wp.gameObject != null)
            {
                Destroy(wp.gameObject);
            }
        }
        weaponCreated.Clear();
        ingameUI.ShowTime(string.Empty, 0.5f);

        // NextSession increments the session state that CreateSession reads for enemy health and
        // the wave label, and CreateSession then spawns the new map.
        gameSession.NextSession();
        CreateSession();
        playingMap.PrepareToTween();
		// The new map starts 100 units back on z and tweens to the origin.
		playingMap.tweener.transform.position = new Vector3(0,0,-100);
		playingMap.tweener.from = playingMap.tweener.transform.localPosition;
        playingMap.tweener.to = Vector3.zero;
        playingMap.tweener.ResetToBeginning();
        playingMap.tweener.PlayForward();
        for (int i = 0; i < players.Length; i++)
        {
            players[i].tweener.from = players[i].tweener.transform.localPosition;
            // The rig's local offset is subtracted so the character's rig, not its tweener root,
            // lands on the spawn point.
            players[i].tweener.to = playingMap.spawnPosition[i].position - players[i].mainRig.transform.localPosition;
            players[i].tweener.ResetToBeginning();
            players[i].tweener.PlayForward();
        }

        // The map tween is given 0.8 scaled seconds before DoneTween is called.
        yield return new WaitForSeconds(0.8f);
        playingMap.DoneTween();

        // The backpack is rebuilt from owned items, the same way StartNewGame fills it.
        List<int> loadBackPackIDs = new List<int>();
        foreach (Weapon weapon in weaponPool)
        {
            if (PersistenData.checkHasItem(weapon.PrefKey) == true)
            {
                loadBackPackIDs.Add(weapon.id);
            }
        }
        backpackUI.InitBackPack(loadBackPackIDs);

        if (countCoro != null)
        {
            StopCoroutine(countCoro);
        }
        countCoro = StartCoroutine(coroCount(0.75f));
    }

    /// <summary>
    /// Starts the countdown from the pre-game screen. A second tap restarts it instead of running
    /// two at once.
    /// </summary>
    public void TouchToStartGame()
    {
        ingameUI.ShowInplay();
        if (countCoro != null)
        {
            StopCoroutine(countCoro);
        }
        countCoro = StartCoroutine(coroCount(0.75f));
    }

    public void PauseGame()
    {
        // timeScale 0 stops scaled waits, so the countdown and the timed steps of the end-game and
        // wave coroutines stay on hold until ResumeGame.
        Time.timeScale = 0;
        ingameUI.ShowPausePanel();
        playerController.HideController(true);

        this.pauseTweener.ResetToBeginning();
        this.pauseTweener.PlayForward();

        // Sends an ad request with fixed arguments.
        SDKManager.GetInstance().AdShowRequest_Unity(
                7,
                5001);
    }

    public void ResumeGame()
    {
        // Restores normal speed and turns the joystick back on.
        Time.timeScale = 1f;
        ingameUI.HidePausePanel();
        joystickObject.SetActive(true);

        playerController.ShowController();
    }

    /// <summary>
    /// Coro Spawn Weapon
    /// </summary>
    IEnumerator coroSpawnWeapon(float delayTime)
    {
        while (true)
        {
            if (sinceSpawnWeapon <= 0 && allowSpawn == true)
            {
                sinceSpawnWeapon = delayTime;
                foreach (Weapon previous in previousSpawn)
                {
                    if (previous != null && previous.owner == null)
                    {
                        Destroy(previous.gameObject);
                        weaponCreated.Remove(previous);
                    }
                }
                previousSpawn.Clear();
                foreach (Transform spawn in weaponSpawns)
                {
                    Weapon wp = SpawnWeapon(Random.Range(0, weaponPool.Length), null, spawn.position, false);
                    previousSpawn.Add(wp);
                }
            }
            sinceSpawnWeapon -= Time.deltaTime;
            yield return new WaitForFixedUpdate(); // wait until fixed update to avoid overload;
        }
    }
}
