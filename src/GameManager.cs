/*
 * Runs one gameplay round in a Unity scene and returns to the "Main" scene afterwards. A singleton
 * MonoBehaviour creates an object pool in Start and waits for the level ground to finish
 * initialising. It then warms the pool from settings, starts the game mode and, when FinishGame is
 * called, builds an end-of-round summary for the result panel. Coins, gems, XP and parcels
 * accumulate through AddCoins, AddXp, ActorDead and ParcelCollected while the round runs, and are
 * scaled down on defeat. The helper classes hold the attack targets, the spawn positions grouped
 * by point type and tileset, the ticket loot, the end-game summary and static flags and events for
 * the gameplay flow.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Scripts.Core.Types;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Achievements.Events;
using Scripts.Tools;

/// <summary>
/// Scene-wide controller reached through the static Instance, which Awake sets and StartLoadingMap
/// clears once the map scene is requested.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Raised only from the private setters below, so the direct field writes in FinishGame's
    /// defeat branch change the totals without raising these events.
    /// </summary>
    public event Callbacks.EmptyCallback OnCoinsCountChanged;
    public event Callbacks.EmptyCallback OnGemsCountChanged;
    public event Callbacks.EmptyCallback OnXpCountChanged;

    /// <summary>
    /// Static so listeners can subscribe before any GameManager exists: OnGameStarted fires at the
    /// end of StartGame, OnGameFinished at the end of FinishGame, and OnMainMapLevelLoaded after
    /// map activation is allowed.
    /// </summary>
    public static event Callbacks.EmptyCallback OnGameStarted;
    public static event Callbacks.EmptyCallback OnGameFinished;
    public static event Callbacks.EmptyCallback OnMainMapLevelLoaded;


    [SerializeField]
    public List<Sprite> increaseHealthAnimation;
    [SerializeField]
    public List<Sprite> decreaseHealthAnimation;

    [SerializeField]
    private SimpleGameMode gameMode;

    [SerializeField]
    public float CriticalDamageCoef = 2f;

    [SerializeField]
    public float CoinsCoefivient = 1f;

    [SerializeField]
    private CameraFolower cameraFolower;
    [SerializeField]
    private LevelGround ground;
    [SerializeField]
    private Transform itemsLayer;
    [SerializeField]
    private Transform spawnZones;
    [SerializeField]
    private Transform mapObjects;
    [SerializeField]
    private Transform pullHolder;

    private static GameManager _instance;

    /// <summary>
    /// Recreated in every Awake, so each round starts with zeroed statistics.
    /// </summary>
    public GameRoundStatistics RoundStats;

    public static GameManager Instance { get { return _instance; } }

    public SimpleGameMode GameMode { get { return gameMode; } }

    /// <summary>
    /// Null until Start runs, so pool users must wait until after the first frame.
    /// </summary>
    public Pool GamePool { get { return gamePool; } }

    public Transform MapsObjectsHolder { get { return mapObjects; } }

    /// <summary>
    /// Both holders are assigned inside InitGame and stay null if InitGame exits early.
    /// </summary>
    public DamagablesHolder DamagablesHolder;
    public SpawnZonesHolder SpawnZonesHolder;


    Pool gamePool;

    private int coinsCollected = 0;
    public int CoinsCollected
    {
        get { return coinsCollected;}
        private set
        {
            coinsCollected = value;
            if (this.OnCoinsCountChanged != null)
            {
                this.OnCoinsCountChanged.Invoke();
            }
        }
    }

    private int gemsCollected = 0;
    public int GemsCollected
    {
        get { return gemsCollected; }
        private set
        {
            gemsCollected = value;
            
            if (this.OnGemsCountChanged != null)
            {
                this.OnGemsCountChanged.Invoke();
            }
        }
    }

    private int xpCollected = 0;
    public int XpCollected
    {
        get { return xpCollected; }
        private set
        {
            xpCollected = value;

            if (this.OnXpCountChanged != null)
            {
                this.OnXpCountChanged.Invoke();
            }
        }            
    }

    /// <summary>
    /// Maps a parcel name, possibly with its tileset suffix, to how many were picked up;
    /// GetEndGameModel expands each count into that many ParcelModel entries.
    /// </summary>
    private Dictionary<string,int> collectedParcels = new Dictionary<string, int>();

    public Vector4 LevelBounds {get {return ground.Bounds;}}

    /// <summary>
    /// Sets the instance first so that other objects' Start methods can already reach
    /// GameManager.Instance, then resets the per-round parcel and statistics data.
    /// </summary>
    void Awake()
    {
        _instance = this;
        collectedParcels.Clear();

        RoundStats = new GameRoundStatistics();
    }

    /// <summary>
    /// The pool is created before the InitGame coroutine starts because InitPools, run later from
    /// the ground callback, fills it.
    /// </summary>
    void Start()
    {
        gamePool = new Pool();
        gamePool.InitParent(pullHolder);

        StartCoroutine(InitGame());
    }

    /// <summary>
    /// Waits a frame, then stops without setting anything up if there is no MainController. If the
    /// mode settings are missing it returns to the map through OnCloseEndScreen. Otherwise it
    /// builds the holders, zeroes the counters and hands off to the ground.
    /// </summary>
    IEnumerator InitGame()
    {
        yield return null;

        if(MainController.Instance == null)
        {
            yield break;
        }

        if(MainController.Instance.gameModeSettings == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "not set game mode settings");
            OnCloseEndScreen();
            yield break;
        }

        yield return null;

        var setting = MainController.Instance.gameModeSettings;

        DamagablesHolder = new DamagablesHolder(setting);
        SpawnZonesHolder = new SpawnZonesHolder(setting, GameMode, MainController.Instance.distanceToSkipSQR, spawnZones);

        yield return null;

        // Going through the setters raises the change events, so listeners start the round showing
        // zero.
        CoinsCollected = 0;
        GemsCollected = 0;
        XpCollected = 0;

        // The callback ignores the points array and uses the settings passed back to it, first
        // warming pools and then starting StartGame, so pooled objects exist before the game mode
        // is initialised.
        ground.Init(setting,delegate(Vector2[][] points, IGameModeSetting settings) 
        {
            InitPools(settings);
            StartCoroutine(StartGame(settings));
        });
    }

    /// <summary>
    /// Pre-creates every pooled object the round can need: each actor's attack, its ability when
    /// one is set, every gameplay loot drop and a fixed set of effects and the finish portal.
    /// </summary>
    private void InitPools(IGameModeSetting _setting)
    {
        foreach (var actor in Scripts.Core.Types.Singleton<SettingsProvider>.Instance.Actors.ListOfActors)
        {
            GamePool.InitAttackById(actor.AttackNameId);
            // An AbilityNameId of zero or below means the actor has no ability, and only the
            // attack is pooled.
            if (actor.AbilityNameId > 0)
            {
                
                AbilityModel ability = Scripts.Core.Types.Singleton<SettingsProvider>.Instance.Abilities.GetAbilityById(actor.AbilityNameId);

                if (ability == null)
                {
                    
                    Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such ability in settings " + actor.AbilityNameId);
                    // Skips only the ability, because this actor's attack was already pooled
                    // above, and goes on with the remaining actors.
                    continue;
                }
                GamePool.InitAbilityById(ability.PrefabId);
            }
        }

        // The loot table is pooled only when every link of the chain is present, so settings
        // without loot skip this step.
        if(_setting.RollModel != null && _setting.RollModel.GameLoot != null && _setting.RollModel.GameLoot.GameplayLootDroptable != null)
        {
            foreach (var drop in _setting.RollModel.GameLoot.GameplayLootDroptable)
            {
                GamePool.InitCollectableByName(drop.AssetName);
            }
        }

        Instance.GamePool.InitBossElementByName(ResourcesManager.GetMissle("UberlinMissile"), "UBER_ATTACK");

        GamePool.InitCollectableByName("FinishPortalActor");
        GamePool.InitCollectableByName("DamagableDestroyedVFX");
        GamePool.InitCollectableByName("LootCollectedVFX");
        GamePool.InitCollectableByName("FreezeVFX");
    }

    /// <summary>
    /// Waits five frames before initialising the game mode. It then prepares the battle panel,
    /// switches music and the active audio listener, resets inventory rolls for the level and
    /// announces the start to MainController, the event system and OnGameStarted, in that order.
    /// </summary>
    IEnumerator StartGame(IGameModeSetting _setting)
    {
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        yield return null;
        
        GameMode.InitGame(_setting, cameraFolower);

        BattlePanel _battlePanel = ScreenController.Instance.GetExistPanel<BattlePanel>();
        if (_battlePanel != null)
        {
            _battlePanel.Init();
            _battlePanel.HideLoading();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "no battle panel");
        }

        SoundsPlayer.Instance.StartBattleMusic();

        // Exactly one audio listener is switched on at a time: the UI one off and the battle
        // camera's on, which FinishGame reverses.
        UIRoot.Instance.MainAudioListener.enabled = false;
        cameraFolower.BattleAudioListener.enabled = true;

        InventoryManager.RollResetForLevel(_setting.CurrentLevelSetup.Name);

        MainController.GameStarted();

        EventsSystem.ProccessEvent(new BattleStartEvent() { Count = 1 });

        if (OnGameStarted != null)
        {
            OnGameStarted.Invoke();
        }
    }

    /// <summary>
    /// Restores the UI audio listener, ends the flow state and disables the game mode before any
    /// loot is computed. On defeat it scales all collected loot by the settings' fail percentage.
    /// It then builds the summary, shows the end panel and publishes the end and statistics events.
    /// </summary>
    public void FinishGame(bool isVictory)
    {
        cameraFolower.BattleAudioListener.enabled = false;
        UIRoot.Instance.MainAudioListener.enabled = true;

        GameFlowManager.EndGame();
        SoundsPlayer.Instance.StartEnviromentMusic();

        GameMode.ClearEventProcessors();

        GameMode.SetEnabled(false);

        if(!isVictory)
        {
            // The defeat path requires settings with a RollModel and GameLoot; without settings
            // InitGame goes back to the map instead of finishing.
            var lootPercent = MainController.Instance.gameModeSettings.RollModel.GameLoot.GetLootPercentAfterFail();

            // The scaled counts go into a new dictionary, so the one being enumerated is never
            // modified during the loop.
            var newCollectedParcels = new Dictionary<string, int>();

            foreach (var item in collectedParcels)
            {
                newCollectedParcels[item.Key] = (item.Value * lootPercent).RoundToInt();
            }

            collectedParcels = newCollectedParcels;

            // With a loot percent of 0.5, 10 coins become 5 and 4 parcels of one kind become 2;
            // the same percentage is applied to tickets through SetFail.
            coinsCollected = (coinsCollected * lootPercent).RoundToInt();
            gemsCollected = (gemsCollected * lootPercent).RoundToInt();
            xpCollected = (xpCollected * lootPercent).RoundToInt();

            GameMode.ColectedLootInfo.SetFail(lootPercent);
        }

        // Built before the game mode object is deactivated, because it reads used characters, dead
        // characters and loot info from the game mode.
        EndGameModel endGameModel = GetEndGameModel(isVictory);
        
        GameMode.GameObject.SetActive(false);

        EventsSystem.ProccessEvent(new BattleEndEvent() { EndGameModel = endGameModel, Count = 1 });
        
        LevelRollModel rollModel = GameMode.Settings.RollModel;
        // The match XP depends on objective, difficulty and outcome. It is added to the summary
        // only, after BattleEndEvent has already been sent with the same model object, and never
        // to xpCollected.
        int matchVictoryXp = Singleton<SettingsProvider>.Instance.XpRewardsConfig.GetMatchVictoryXp(rollModel.GameObjective, rollModel.GameDifficult, isVictory);
        endGameModel.XpCount += matchVictoryXp;

        // The panel's close callback is OnCloseEndScreen, so closing the results loads the map
        // scene.
        ScreenController.Instance.Show<EndGameplayPanel>(true).Initialize(endGameModel, rollModel, OnCloseEndScreen);

        if (MainController.Instance.gameModeSettings.RollModel.GameLoot != null)
        {
            EventsSystem.ProccessEvent(new RoundPlayedStatisticEvent() {
                actorsDeadInSnake = GameMode.MainSnake.DestroyedActorsCount,
                difficulty = MainController.Instance.gameModeSettings.RollModel.GameDifficult,
                eventType = SystemEventType.Global,
                lootModelId = MainController.Instance.gameModeSettings.RollModel.GameRoll.ID,
                objective = MainController.Instance.gameModeSettings.RollModel.GameObjective,
                isVistory = isVictory});
        }


        

        InventoryManager.CleenUpBattleActorList();

        if (OnGameFinished != null)
        {
            OnGameFinished.Invoke();
        }
    }

    /// <summary>
    /// Turns the current totals into a summary; for example parcels {"A": 2, "B": 1} become three
    /// ParcelModel entries named A, A and B. After a defeat it reflects the already scaled totals.
    /// The game mode's loot-info object is passed by reference, not copied.
    /// </summary>
    public EndGameModel GetEndGameModel(bool isVictory)
    {
        var parcels = new List<ParcelModel>();

        foreach (var item in collectedParcels)
        {
            for (int i = 0; i < item.Value; ++i)
            {
                var parcelModel = new ParcelModel();
                parcelModel.ContainerName = item.Key;
                parcels.Add(parcelModel);
            }
        }

        return new EndGameModel()
        {
            Parcels = parcels,

            CoinsCount = coinsCollected,
            GemsCount = gemsCollected,
            XpCount = xpCollected,

            EndGameState = isVictory ? EndGameState.Victory : EndGameState.Lose,
            UsedCharacters = GameMode.GetUsedCharacters(),
            DeadCharacters = GameMode.GetDeadCharacters(),
            ColectedLootInfo = GameMode.ColectedLootInfo
        };
    }

    /// <summary>
    /// Shared by the end panel's close callback and InitGame's missing-settings path, so both lead
    /// back to the map.
    /// </summary>
    void OnCloseEndScreen()
    {
        StartCoroutine(StartLoadingMap());
    }

    /// <summary>
    /// Marks the objective as done by spawning the exit portal and changing the objective text; the
    /// round itself ends only when FinishGame is called.
    /// </summary>
    public void CompliteGame()
    {
        SoundsPlayer.Instance.StartBattleMusic();
        GameMode.SpawnEndPortal();

        GameMode.CurrentGameStateObjective = LocalizationProvider.GetString(StringKey.GAMEPLAY_EXIT_THROUGH_PORTAL);
    }

    /// <summary>
    /// Prefers a tileset-specific parcel id when the current level has a suffix and that id exists
    /// in ParcelsConfig. For example "Crate" with suffix "desert" is counted as "Crate_desert" only
    /// if the config has that id; otherwise the base name is counted.
    /// </summary>
    public void ParcelCollected(string parcelName)
    {
        var gameModeSettings = MainController.Instance.gameModeSettings;

        if(gameModeSettings != null)
        {
            var sufix = gameModeSettings.CurrentLevelSetup.GetParcelsSufix();

            if(!string.IsNullOrEmpty(sufix))
            {
                var tileSetSpecificParcelName = string.Format("{0}_{1}", parcelName, sufix);
                if(Singleton<SettingsProvider>.Instance.ParcelsConfig.ContainsId(tileSetSpecificParcelName))
                {
                    parcelName = tileSetSpecificParcelName;
                }
            }
        }

        // The first pickup of a name creates its entry with a count of 1, and later pickups
        // increment it.
        if (collectedParcels.ContainsKey(parcelName))
        {
            collectedParcels[parcelName]++;
        }
        else
        {
            collectedParcels[parcelName] = 1;
        }
    }


    /// <summary>
    /// Loads the map scene with activation held back until the load reports 0.9, the point where
    /// Unity pauses while allowSceneActivation is false. The map panel, the clearing of the
    /// instance and OnMainMapLevelLoaded follow in the same coroutine step that allows activation.
    /// </summary>
    IEnumerator StartLoadingMap()
    {
        AsyncOperation loader = SceneLoader.LoadSceneAsync("Main", LoadSceneMode.Single);
        loader.allowSceneActivation = false;

        while (loader.progress < 0.9f)
        {
            yield return null;
        }

        loader.allowSceneActivation = true;

        ScreenController.Instance.Show<CityMapPanel>(true);

        _instance = null;

        if (OnMainMapLevelLoaded != null)
        {
            OnMainMapLevelLoaded.Invoke();
        }
    }

    /// <summary>
    /// Adds to the coefficient rather than multiplying it, so two calls with 0.25 take 1 to 1.5.
    /// </summary>
    public void UpdateCoinsCoeficient(float coef)
    {
        CoinsCoefivient += coef;
    }

    /// <summary>
    /// Returns the scaled amount actually credited. The event reports that scaled amount, while the
    /// log line records the unscaled input.
    /// </summary>
    public int AddCoins(int newCointsToAdd)
    {
        var newCoins = Mathf.CeilToInt(newCointsToAdd * CoinsCoefivient);

        CoinsCollected += newCoins;

        EventsSystem.ProccessEvent(new EarnCashInGameEvent() { Count = newCoins });

        Logger.Log(LogMode.Normal, LoggerLogType.LootCollected, "Add coins +" + newCointsToAdd);

        return newCoins;
    }

    /// <summary>
    /// Unlike AddCoins, returns the new running total rather than the amount just added.
    /// </summary>
    public int AddXp(int xp)
    {
        XpCollected += xp;

        return xpCollected;
    }

    /// <summary>
    /// No XP is given for a null or destroyed actor, for actors without an owner or for members of
    /// the player's main snake. For other actors, only deaths from running out of health or from
    /// colliding with an actor give XP, taken from the config by the actor's rarity.
    /// </summary>
    public void ActorDead(BaseActor actor, DeadReason deadReason)
    {
        if(!actor || actor.Owner == null || actor.Owner.IsMainSnake)
        {
            return;
        }
        
        if(deadReason == DeadReason.OutOfHealth || deadReason == DeadReason.CollisionActor)
        {
            int xpCount = Singleton<SettingsProvider>.Instance.XpRewardsConfig.GetKillEnemyXp(actor.Model.Rarity);
            AddXp(xpCount);
        }
    }
}

/// <summary>
/// Plain per-round counters, each starting at zero or null; nothing in this class updates them
/// itself.
/// </summary>
public class GameRoundStatistics
{
    public int             WallCollisions = 0;
    public int             ObjectCollisions = 0;
    public int             PowerupsUsed = 0;
    public float           DamageReceived = 0;
    public float           DamageDealt = 0;
    public float           TimeSpentInGame = 0;
    public int             SquadsKilled = 0;
    public int             EnemiesKilled = 0;
    public int             DestructiblesDestroyed = 0;
    public int             CharactersPerished = 0;
    public float           DistanceWalked = 0;
    public int             CharacterRevived = 0;
    public string          BossLevelOnField = null;
}

/// <summary>
/// Ordered list of attackable components, where order decides which target GetFirstDamagable picks.
/// The constructor ignores the settings it receives.
/// </summary>
public class DamagablesHolder
{
    List<DamagableComponent> damagblesComponents = new List<DamagableComponent>();

    public DamagablesHolder(IGameModeSetting _gameModeSettings)
    {
       
    }

    /// <summary>
    /// A component already in the list is ignored. A priority add goes to the front, so the most
    /// recent priority component is checked first.
    /// </summary>
    public void AddDamagableComponent(DamagableComponent _componentToAdd, bool withProirity)
    {
        if(damagblesComponents.Contains(_componentToAdd))
        {
            return;
        }

        if(withProirity)
        {
            damagblesComponents.Insert(0, _componentToAdd);
        }
        else
        {
            damagblesComponents.Add(_componentToAdd);
        }
    }

    public void RemoveDamagableComponent(DamagableComponent _componentToRemove)
    {
        damagblesComponents.Remove(_componentToRemove);
    }

    /// <summary>
    /// Returns the first component in list order that is outside the attacker's group, within range
    /// and inside the angular band. Distances use Vector2, so the z axis is ignored, and the range
    /// test is strict. Vector2.Angle is unsigned (0 to 180), so the band applies on both sides of
    /// the facing direction: with offset 30 and angle 40, targets 30 to 70 degrees off the facing
    /// direction on either side qualify.
    /// </summary>
    public DamagableComponent GetFirstDamagable(Transform _attacker , Vector3 _attackerDirection,  AttackGroupId _groupId,
                                        float _sqrAttakDistance, float _angle, float _angleOffset)
    {
        foreach (var damagable in damagblesComponents)
        {
            if(damagable.GroupId == _groupId)
            {
                continue;
            }

            var damagablePosition = damagable.Position;
            var attackerPosition = _attacker.position;

            var damagableSquareDistance = Vector2.SqrMagnitude(damagablePosition - attackerPosition);


            if (damagableSquareDistance < _sqrAttakDistance)
            {
                float targetDirectionAngle = Vector2.Angle(_attackerDirection, damagablePosition - attackerPosition);

                if(targetDirectionAngle >= _angleOffset && targetDirectionAngle <= _angle + _angleOffset)
                {
                    return damagable;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Collects every component outside the group whose planar squared distance from the center is
    /// below the range, each paired with the same attack type for the caller.
    /// </summary>
    public List<KeyValuePair<DamagableComponent,AttackType>> GetDamagablesInRange(Vector3 _rangeCenterPosition, AttackGroupId _groupId,
                                        float _sqrAttakDistance, AttackType _typeToSet)
    {
        var result = new List<KeyValuePair<DamagableComponent, AttackType>>();

        foreach (var damagable in damagblesComponents)
        {
            if (damagable.GroupId == _groupId)
            {
                continue;
            }

            if(damagable == null)
            {
                continue;
            }

            var damagablePosition = damagable.Position;
            var centerPosition = _rangeCenterPosition;

            var damagableSquareDistance = Vector2.SqrMagnitude(damagablePosition - centerPosition);

            if (damagableSquareDistance < _sqrAttakDistance)
            {
                result.Add(new KeyValuePair<DamagableComponent, AttackType>(damagable, _typeToSet));
            }
        }

        return result;
    }
}

/// <summary>
/// Stores spawn positions by point type and then by tileset index. Enemy, sentry and boss requests
/// rotate through tileset keys in turn and pick a random position within the chosen key. A pick is
/// retried when it lands too close to the main snake's head on maps whose MapSize has a squared
/// length above 1.
/// </summary>
public class SpawnZonesHolder
{
    Dictionary<SpawnPointType, Dictionary<string, List<Vector2>>> spawnZones = new Dictionary<SpawnPointType, Dictionary<string, List<Vector2>>>();

    /// <summary>
    /// Key lists are captured on the first request of each kind, so tileset keys first added after
    /// that point never enter the rotation.
    /// </summary>
    List<string> enemiesList;
    List<string> sentryList;
    List<string> bossesList;

    int enemyZoneKeyId;
    int sentryZoneKeyId;
    int bossZoneKeyId;

    IGameModeSetting gameModeSettings;

    SimpleGameMode gameMode;
    float distanceToSkipSQR;

    /// <summary>
    /// Starts far outside any map so that no player position is excluded before an end portal has
    /// been placed.
    /// </summary>
    Vector2 lastSpawnPortalPosition = new Vector2(-10000, -10000);

    Transform itemsLayer;

    public SpawnZonesHolder(IGameModeSetting _gameModeSettings,SimpleGameMode _gameMode , float _distanceToSkipSQR, Transform _itemsLayer)
    {
        gameModeSettings = _gameModeSettings;
        gameMode = _gameMode;
        distanceToSkipSQR = _distanceToSkipSQR;

        itemsLayer = _itemsLayer;

        spawnZones.Add(SpawnPointType.Boss, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.Enemy, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.Player, new Dictionary<string, List<Vector2>>());
        spawnZones.Add(SpawnPointType.SentrySnake, new Dictionary<string, List<Vector2>>());
    }

    /// <summary>
    /// Picks a random tileset, then drops its positions within squared distance 10 of the last end
    /// portal, that is within about 3.16 units, and returns a random one of those left.
    /// </summary>
    public Vector2 GetPlayerSpawnPosition()
    {
        var keys = new List<string>(spawnZones[SpawnPointType.Player].Keys);

        var keyToUse = keys[Random.Range(0, keys.Count)];

        var playerSpawnPositions = new List<Vector2>();

        foreach (var value in spawnZones[SpawnPointType.Player][keyToUse])
        {
            var sqrDistantce = (value - lastSpawnPortalPosition).sqrMagnitude;

            if(sqrDistantce > 10)
            {
                playerSpawnPositions.Add(value);
            }
        }

        return playerSpawnPositions[Random.Range(0, playerSpawnPositions.Count)];
    }
    /// <summary>
    /// Chooses the player spawn position nearest to the head among those farther away than
    /// distanceToSkipSQR. If none is far enough, the first position is kept. With no player
    /// positions at all it returns the head position and leaves lastSpawnPortalPosition unchanged.
    /// </summary>
    public Vector2 GetEndPortalSpawnPosition(Vector2 headPosition)
    {
        var spawnPositions = new List<Vector2>();

        foreach (var keyValue in spawnZones[SpawnPointType.Player])
        {
            spawnPositions.AddRange(keyValue.Value);
        }

        if (spawnPositions.Count > 0)
        {
            var result = spawnPositions[0];
            var minDistance = float.MaxValue;

            for (var i = 0; i < spawnPositions.Count; ++i)
            {
                var distance = (spawnPositions[i] - headPosition).sqrMagnitude;

                // For example, with a skip value of 25 and squared distances 9, 40 and 100, the
                // position at 40 wins.
                if(distance > distanceToSkipSQR && distance < minDistance)
                {
                    minDistance = distance;
                    result = spawnPositions[i];
                }
            }

            lastSpawnPortalPosition = result;
            return result;
        }

        return headPosition;
    }

    /// <summary>
    /// When no sentry zones exist, the sentry entry is made to point at the same inner dictionary
    /// as the enemy zones, so the two types share tilesets and positions from then on.
    /// </summary>
    public Vector2 GetEnemySentryPosition()
    {
        if(sentryList == null)
        {
            sentryList = new List<string>(spawnZones[SpawnPointType.SentrySnake].Keys);
            if(sentryList.Count == 0)
            {
                spawnZones[SpawnPointType.SentrySnake] = spawnZones[SpawnPointType.Enemy];
                sentryList = new List<string>(spawnZones[SpawnPointType.SentrySnake].Keys);
            }
        }

        // The post-increment plus wrap cycles the keys: with three keys, successive calls use
        // indices 0, 1, 2, 0 and so on.
        var sentryKey = sentryList[sentryZoneKeyId++];

        if(sentryZoneKeyId == sentryList.Count)
        {
            sentryZoneKeyId = 0;
        }

        var enemySpawnPositions = spawnZones[SpawnPointType.SentrySnake][sentryKey];

        var position = enemySpawnPositions[Random.Range(0, enemySpawnPositions.Count)];

        // A rejected pick calls the method again, which also moves the key cursor on to the next
        // tileset.
        if(gameModeSettings.MapSize.sqrMagnitude > 1 && ((position - gameMode.MainSnakeHead.CurrentPosition).sqrMagnitude < distanceToSkipSQR))
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create sentry enemy, skip");
            return GetEnemySentryPosition();
        }

        return position;
    }

    /// <summary>
    /// Same rotation, random pick and distance retry as the sentry lookup, but over enemy zones
    /// only and with no fallback.
    /// </summary>
    public Vector2 GetEnemySpawnPosition()
    {
        if (enemiesList == null)
        {
            enemiesList = new List<string>(spawnZones[SpawnPointType.Enemy].Keys);
        }

        var enemyKey = enemiesList[enemyZoneKeyId++];

        if(enemyZoneKeyId == enemiesList.Count)
        {
            enemyZoneKeyId = 0;
        }

        var enemySpawnPositions = spawnZones[SpawnPointType.Enemy][enemyKey];

        var position = enemySpawnPositions[Random.Range(0, enemySpawnPositions.Count)];

        if (gameModeSettings.MapSize.sqrMagnitude > 1 && ((position - gameMode.MainSnakeHead.CurrentPosition).sqrMagnitude < distanceToSkipSQR))
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create sentry enemy, skip");
            return GetEnemySpawnPosition();
        }

        return position;
    }

    /// <summary>
    /// Same rotation and retry scheme over the boss zones.
    /// </summary>
    public Vector2 GetBossSpawnPosition()
    {
        if (bossesList == null)
        {
            bossesList = new List<string>(spawnZones[SpawnPointType.Boss].Keys);
        }

        var bossKey = bossesList[bossZoneKeyId++];

        if (bossZoneKeyId == bossesList.Count)
        {
            bossZoneKeyId = 0;
        }

        var bossPositions = spawnZones[SpawnPointType.Boss][bossKey];

        var position = bossPositions[Random.Range(0, bossPositions.Count)];

        if (gameModeSettings.MapSize.sqrMagnitude > 1 && ((position - gameMode.MainSnakeHead.CurrentPosition).sqrMagnitude < distanceToSkipSQR))
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "to close create boss, skip");
            return GetBossSpawnPosition();
        }

        return position;
    }

    /// <summary>
    /// Reparents the zone marker and expands it into grid points 24 units apart, starting from its
    /// local position, and appends them to the list for its type and tileset. For example,
    /// TilesRight 2 and TilesDown 3 give the start point plus six points at x offsets 0 and 24 and
    /// y offsets 0, 24 and 48.
    /// </summary>
    public void AddSpawnZome(SpawnPointZone _spawnZone)
    {
        _spawnZone.transform.SetParent(itemsLayer);

        var startPosition = _spawnZone.transform.localPosition;

        var newZone = new List<Vector2>()
        {
            startPosition
        };

        for(int i = 0; i < _spawnZone.TilesRight; ++i)
        {
            for(int j = 0; j < _spawnZone.TilesDown; ++j)
            {
                newZone.Add(new Vector2(startPosition.x + i*24, startPosition.y + j*24));
            }
        }

        // The list for a tileset is created on its first zone, and later zones with the same index
        // add to it.
        if (!spawnZones[_spawnZone.PointType].ContainsKey(_spawnZone.TilesetIndex))
        {
            spawnZones[_spawnZone.PointType].Add(_spawnZone.TilesetIndex, new List<Vector2>(newZone.Count));
        }

        spawnZones[_spawnZone.PointType][_spawnZone.TilesetIndex].AddRange(newZone);
    }
}

/// <summary>
/// Mutable count per ticket type; the dictionary holds this object by reference, so count updates
/// change it in place.
/// </summary>
public class ColectedTickets
{
    public TicketType ticket;
    public int count;
}

/// <summary>
/// Collects ticket loot keyed by type, so repeated additions of one type merge into a single entry.
/// </summary>
public class ColectedLootInfo
{
    
    public ColectedLootInfo()
    {
        this.collectedTickets = new Dictionary<TicketType, ColectedTickets>();
    }

    public Dictionary<TicketType, ColectedTickets> collectedTickets { get; private set; }

    /// <summary>
    /// Delegates each ticket to the per-type overload, so duplicate types in the list are summed.
    /// </summary>
    public void AddTickets(List<TicketModel> tickets)
    {
        foreach (var ticket in tickets)
        {
            AddTickets(ticket.Type, ticket.Count);
        }
    }

    public void AddTickets(TicketType _ticketType, int _count)
    {
        if (collectedTickets.ContainsKey(_ticketType))
        {
            collectedTickets[_ticketType].count += _count;
        }
        else
        {
            collectedTickets[_ticketType] = new ColectedTickets
            {
                ticket = _ticketType,
                count = _count
            };
        }
    }

    public bool HasTickets()
    {
        return collectedTickets.Count > 0;
    }

    public int GetTicketCount(TicketType _ticketType)
    {
        if (collectedTickets.ContainsKey(_ticketType))
        {
            return collectedTickets[_ticketType].count;
        }
        return 0;
    }

    /// <summary>
    /// Sums the four ESport ticket types; any type not collected contributes 0.
    /// </summary>
    public int ESportTicketsCount()
    {
        var count = 0;
        count += GetTicketCount(TicketType.ESport_1);
        count += GetTicketCount(TicketType.ESport_2);
        count += GetTicketCount(TicketType.ESport_3);
        count += GetTicketCount(TicketType.ESport_4);
        return count;
    }

    /// <summary>
    /// Scales each count through RoundToInt and drops types whose result is below 1; with a percent
    /// of 0, every type is removed. Removal is done in a second loop so that the key collection is
    /// not changed while it is being enumerated.
    /// </summary>
    public void SetFail(float percent)
    {
        var toDelete = new List<TicketType>();
        foreach(var key in this.collectedTickets.Keys)
        {
            var value = this.collectedTickets[key];
            value.count = (value.count * percent).RoundToInt();
            if(value.count < 1)
            {
                toDelete.Add(key);
            }
        }

        foreach(var key in toDelete)
        {
            this.collectedTickets.Remove(key);
        }
    }
}

/// <summary>
/// End-of-round summary handed to the end panel and to BattleEndEvent; FinishGame adds the match XP
/// and AddAward can add more later.
/// </summary>
public class EndGameModel
{
    public EndGameState EndGameState;

    public List<ParcelModel> Parcels;

    public int CoinsCount;

    public int GemsCount;

    public int XpCount;

    public List<string> DeadCharacters;

    public List<string> UsedCharacters;

    public ColectedLootInfo ColectedLootInfo;

    /// <summary>
    /// True when any count is positive or any parcel or ticket exists. Parcels and ColectedLootInfo
    /// must be non-null, as GetEndGameModel sets them.
    /// </summary>
    public bool HasReward()
    {
        return this.XpCount > 0 ||
            this.CoinsCount > 0 ||
            this.GemsCount > 0 ||
            this.Parcels.Count > 0 ||
            this.ColectedLootInfo.HasTickets();
    }
    
    /// <summary>
    /// Same test as HasReward but without XP, so a reward that is only XP counts as empty.
    /// </summary>
    public bool HasRewardWithoutXp()
    {
        return this.CoinsCount > 0 ||
            this.GemsCount > 0 ||
            this.Parcels.Count > 0 ||
            this.ColectedLootInfo.HasTickets();
    }

    /// <summary>
    /// Merges an award into the summary: parcels, coins, XP and tickets; the award carries no gems.
    /// </summary>
    public void AddAward(AwardModel award)
    {
        this.Parcels.AddRange(award.parcels);
        this.CoinsCount += award.coinsAward;
        this.XpCount += award.xp;
        this.ColectedLootInfo.AddTickets(award.tickets);
    }
}

/// <summary>
/// Static gameplay flow state: LoadGameplay sets the load flag, StartGame clears it and sets the
/// run flag, and EndGame clears the run flag. Pause and continue only raise their events and leave
/// both flags unchanged.
/// </summary>
public class GameFlowManager
{
    public static event Callbacks.EmptyCallback EventLoadGameplay;
    public static event Callbacks.EmptyCallback EventStartGame;
    public static event Callbacks.EmptyCallback EventEndGame;
    public static event Callbacks.EmptyCallback EventPauseGame;
    public static event Callbacks.EmptyCallback EventContinueGame;

    public static bool GameplayRun { get; private set; }

    public static bool GameplayLoad { get; private set; }


    public static void LoadGameplay()
    {
        GameplayLoad = true;
        if (EventLoadGameplay != null)
        {
            EventLoadGameplay();
        }
    }
    public static void StartGame()
    {
        GameplayLoad = false;
        GameplayRun = true;
        if (EventStartGame != null)
        {
            EventStartGame();
        }
    }

    public static void EndGame()
    {
        GameplayRun = false;
        if (EventEndGame != null)
        {
            EventEndGame();
        }
    }
    public static void PauseGame()
    {
        if (EventPauseGame != null)
        {
            EventPauseGame();
        }
    }
    public static void ContinueGame()
    {
        if (EventContinueGame != null)
        {
            EventContinueGame();
        }
    }
}
