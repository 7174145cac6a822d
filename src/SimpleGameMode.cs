/*
 * Runs one round of the snake game as a Unity component. InitGame accepts only a
 * SimpleGameModeSetting; it builds the continue offer, spawns the player's snake and LevelAICount
 * enemy squads, and registers the objective processor before it starts the game flow. Each
 * unpaused frame, Update advances effects, passes delta time to movement subscribers, adds to
 * round time and raises a second-passed event once a second. When the objective completes, enemies
 * stop respawning and the round either spawns a boss or ends. When the main snake dies, the game
 * pauses and offers pay-to-continue or a loss.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Gameplay.PayToContinue;
using Scripts.UI.Panels.PayToContinue;
using UnityEngine;

public class SimpleGameMode : MonoBehaviour
{
    [SerializeField]
    protected Transform actorsHolder;

    /// <summary>
    /// AddSnake creates AI actors here, far from the play area; the spawn position is passed to the
    /// snake separately.
    /// </summary>
    readonly private Vector3 INITIAL_POSITION = Vector3.one * 10000f;
    readonly protected Quaternion INITIAL_ROTATION = Quaternion.identity;

    public Transform ActorsHolder => actorsHolder;
    public IGameModeSetting Settings => setting;

    public EffectController EffectController => effectController;
    /// <summary>
    /// Created on first read if missing; InitGame replaces it with a fresh one each round.
    /// </summary>
    public ColectedLootInfo ColectedLootInfo
    {
        get
        {
            if (colectedLootInfo == null)
            {
                colectedLootInfo = new ColectedLootInfo();
            }

            return colectedLootInfo;
        }
    }

    /// <summary>
    /// Reset to -1 by InitGame, set by TurnOnLootMagnet, and counted down by Update only while it
    /// is positive, so it can end up to one frame's delta below zero.
    /// </summary>
    public float LootMagnetTimeLeft { get; set; }
    public Snake MainSnake { get; internal set; }
    /// <summary>
    /// Valid only after InitGame has created MainSnake.
    /// </summary>
    public BaseActor MainSnakeHead => MainSnake.GetFirst().Value;

    private SimpleGameModeSetting setting;
    private EffectController effectController = new EffectController();
    private ColectedLootInfo colectedLootInfo;
    /// <summary>
    /// One instance is reused for every once-a-second tick.
    /// </summary>
    private BaseEvent secondEvent = new MapSecondPassedEvent();

    /// <summary>
    /// Receives the frame's delta time, scaled by any override of SendUpdateCallForMovements, and
    /// is skipped while paused.
    /// </summary>
    public Action<float> UpdateCall;
    public Action Destoy;

    private CameraFolower camerafolower;
    private PayToContinueManager payToContinueManager;

    private BaseEventProcessor processor;

    /// <summary>
    /// Once set, AISnakeDead stops replacing killed squads.
    /// </summary>
    private bool taskDone;

    /// <summary>
    /// Time gathered toward the next one-second tick.
    /// </summary>
    private float time;

    /// <summary>
    /// Goes up once per squad found by AddSnake and is added to its actors' names.
    /// </summary>
    private int aiSnakeId;

    /// <summary>
    /// LootMagnetTimeLeft is reset even when the setting is rejected. The type check is exact, so a
    /// subclass of SimpleGameModeSetting is rejected too and nothing is spawned. setting must be
    /// assigned before SetupMainSnake reads it. The main snake must exist before enemies, since
    /// AddSnakes checks whether it is dead and AI snakes are given it in Init. The objective comes
    /// last.
    /// </summary>
    public virtual void InitGame(IGameModeSetting _setting, CameraFolower _camerafolower)
    {
        LootMagnetTimeLeft = -1;
        if (_setting.GetType() != typeof(SimpleGameModeSetting))
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings
                       , "incorrect setting for gameplay");
            return;
        }

        camerafolower = _camerafolower;

        // The continue offer gets the roll and difficulty names only when both exist; otherwise it
        // is built with the parameterless constructor.
        if (_setting.RollModel.GameRoll != null
            && _setting.RollModel.DifficultySettings != null)
        {
            this.payToContinueManager =
                new PayToContinueManager(_setting.RollModel.GameRoll.Name,
                                         _setting.RollModel.DifficultySettings.Name);
        }
        else
        {
            this.payToContinueManager = new PayToContinueManager();
        }

        colectedLootInfo = new ColectedLootInfo();
        setting = (SimpleGameModeSetting) _setting;
        SetupMainSnake(_camerafolower);
        SetupMainEnemies(setting.LevelAICount);
        SetupLevelObjective();

        GameFlowManager.StartGame();
    }

    private string _currentGameStateObjective = string.Empty;

    /// <summary>
    /// A value set here wins; otherwise the live processor's description is shown, and an empty
    /// string once TaskComplited has cleared the processor.
    /// </summary>
    public string CurrentGameStateObjective
    {
        get
        {
            if (string.IsNullOrEmpty(_currentGameStateObjective))
            {
                return processor == null ? string.Empty : processor.FullDescription;

            }
            else
            {
                return _currentGameStateObjective;
            }
        }
        set => _currentGameStateObjective = value;
    }

    public bool GamePaused { get; internal set; }

    public GameObject GameObject => gameObject;

    public void SetEnabled(bool valueToSet)
    {
        enabled = valueToSet;
    }

    #region OBJECTIVE

    public void ClearEventProcessors()
    {
        EventsSystem.RemoveProccessor(processor);
    }

    /// <summary>
    /// Called with createNew false when the player pays to continue: the same Snake is Reset and
    /// rebuilt, not replaced. ActorModelsToInit must have at least one entry; entry 0 becomes the
    /// head and the rest are added behind it in order, each as a fresh CopyInitial.
    /// </summary>
    private void SetupMainSnake(CameraFolower _camerafolower, bool createNew = true)
    {
        if (createNew)
        {
            MainSnake = new Snake(this, true);
        }

        MainSnake.Reset();

        var actor = Instantiate(ResourcesManager.GetActor(), ActorsHolder);
        BaseActor head = actor.GetComponent<BaseActor>();

        Vector3 spawnPos = GameManager.Instance.SpawnZonesHolder.GetPlayerSpawnPosition();

        ActorModel headModel = setting.ActorModelsToInit[0].CopyInitial();
        if (setting.SquadBonusMatchModel != null)
        {
            setting.SquadBonusMatchModel.ApplyBonusToActor(headModel);
            var update = setting.SquadBonusMatchModel.LootUpdateBonusModel;
            if (update != null)
            {
                // The round draws from its own copy of the data's loot, with the matching drop
                // chances raised once. For example, a coefficient of 0.5 turns a chance of 10 into
                // 15, and the next round starts from 10 again.
                LevelRollModel roll = setting.RollModel;
                // The loot is rebuilt from GameRoll on every call, including a continue, so the
                // boost never builds on an already boosted copy.
                roll.GameLoot = JsonUtility.FromJson<RollLootModel>(JsonUtility.ToJson(roll.GameRoll.GetLoot(roll.GameDifficult)));
                foreach (var dropTable in roll.GameLoot.LevelEndDroptable)
                {
                    if (dropTable.Value.Contains(update.DropLootKeyUpdate))
                    {
                        dropTable.Chance *= (1f + update.GetMatchCoeficient(setting.SquadBonusMatchModel.Rarity));
                    }
                }
                // Runs after the chances change, so whatever CacheData stores is built from the
                // new chances.
                roll.GameLoot.CacheData();
            }
        }

        head.SetModel(headModel);
        MainSnake.InitFirst(head, _camerafolower, spawnPos);

        // Subscribed on every build; OnMainSnakeDead unsubscribes first, so after a continue only
        // one handler is attached.
        MainSnake.Dead += OnMainSnakeDead;

        for (int i = 1; i < setting.ActorModelsToInit.Count; i++)
        {
            AddplayerToSnake(setting.ActorModelsToInit[i].CopyInitial(), MainSnake);
        }
    }

    private void SetupMainEnemies(int _count)
    {
        AddSnakes(_count);
    }

    /// <summary>
    /// With no processor, the objective counts as done at once: a Boss objective spawns its boss
    /// straight away, and any other objective ends the game.
    /// </summary>
    private void SetupLevelObjective()
    {
        processor = setting.levelRollModel.GetProcessor();

        if (processor != null)
        {
            processor.SetComplitedEvent(TaskComplited);
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no task for this type of game");

            TaskComplited();
        }

        EventsSystem.AddProccessor(processor);
    }

    /// <summary>
    /// The processor is removed first, so no later events count toward the finished goal. For Boss
    /// this only marks the first stage done and spawns the boss; otherwise the game is completed
    /// here.
    /// </summary>
    private void TaskComplited()
    {
        ClearEventProcessors();

        taskDone = true;
        processor = null;

        if (setting.levelRollModel.GameObjective == GameObjective.Boss)
        {
            var bossToSpawn = setting.LevelSetup.FirstBossName;

            SoundsPlayer.Instance.StartBattleBossMusic();
            AddBoss(bossToSpawn);
        }
        else
        {
            GameManager.Instance.CompliteGame();
        }
    }

    #endregion

    #region SPAWN

    /// <summary>
    /// Returns null, and spawns nothing, when the squad id is unknown. Each actor model is set up
    /// and its attack is pooled before the snake is built. As an example of naming, a clone named
    /// "X(Clone)" for the third squad becomes "X(Clone)3".
    /// </summary>
    public T AddSnake<T>(int _squadId, Vector2 _initialPosition, Callbacks.SnakeDeadCallback _onSnakeDead)
        where T : AISnake, new()
    {
        var actors = new List<BaseActor>();
        var actorModelList = Singleton<SettingsProvider>.Instance.Squads.GetSquadById(_squadId);
        if (actorModelList == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such squad with id = ", _squadId);
            return null;
        }

        var modelList = actorModelList.ActorModels;

        aiSnakeId++;
        foreach (ActorModel actorModel in modelList)
        {
            var actor = Instantiate(ResourcesManager.GetActor(), INITIAL_POSITION, INITIAL_ROTATION, ActorsHolder);
            actor.name += aiSnakeId;
            BaseActor head = actor.GetComponent<BaseActor>();

            // Swaps the attack and damage groups between Enemies and Player. Any other value
            // becomes Enemies. ActorModels hands out fresh copies on each call, so every spawn of
            // a squad flips its own copy.
            actorModel.groupAttackId = ( actorModel.groupAttackId == AttackGroupId.Enemies ? AttackGroupId.Player : AttackGroupId.Enemies );
            actorModel.groupDamageId = ( actorModel.groupDamageId == AttackGroupId.Enemies ? AttackGroupId.Player : AttackGroupId.Enemies );

            GameManager.Instance.GamePool.InitAttackById(actorModel.AttackNameId);

            head.SetModel(actorModel);
            actors.Add(head);
        }

        return AddAISnake<T>(actors, _initialPosition, _onSnakeDead);
    }

    /// <summary>
    /// T's Init receives this mode, the AI speed from the setting and MainSnake.
    /// </summary>
    public T AddAISnake<T>(List<BaseActor> _actorsForSnake, Vector2 _initialPosition, Callbacks.SnakeDeadCallback _onSnakeDead) where T : AISnake, new()
    {
        T snake = new T();

        snake.Init(this, _actorsForSnake, _initialPosition, setting.AISpeed, MainSnake, _onSnakeDead);

        return snake;
    }

    /// <summary>
    /// Spawns nothing once the main snake is dead. Random.Range(0, 100) yields 0 to 99, so
    /// SentryPersentage acts as a percent chance: with 30, draws 0 to 29 give a sentry, which is 30
    /// in 100; 0 or less never does, and 100 or more always does.
    /// </summary>
    private void AddSnakes(int _count)
    {
        if (MainSnake.IsDead)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
            if (setting.SentryPersentage > UnityEngine.Random.Range(0, 100))
            {
                AddSnake<SentrySnake>(Singleton<SettingsProvider>.Instance.Squads.RandomAISquadId(setting),
                                      GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                                      AISnakeDead);
            }
            else
            {
                AddSnake<AISnake>(Singleton<SettingsProvider>.Instance.Squads.RandomAISquadId(setting),
                                  GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                                  AISnakeDead);
            }
        }
    }

    /// <summary>
    /// Same as AddSnakes, but every squad is of type T.
    /// </summary>
    private void AddSnakes<T>(int _count) where T : AISnake, new()
    {
        if (MainSnake.IsDead)
        {
            return;
        }

        for (int i = 0; i < _count; i++)
        {
            AddSnake<T>(Singleton<SettingsProvider>.Instance.Squads.RandomAISquadId(setting),
                        GameManager.Instance.SpawnZonesHolder.GetEnemySpawnPosition(),
                        AISnakeDead);
        }
    }

    /// <summary>
    /// A missing boss prefab ends the game at once instead of leaving the round without a goal.
    /// </summary>
    public void AddBoss(string bossName)
    {
        var bossPrefab = ResourcesManager.GetBoss(bossName);

        if (bossPrefab == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no such boss, finish the game");
            GameManager.Instance.CompliteGame();
            return;
        }
        else
        {
            Logger.Log(LogMode.Warning, LoggerLogType.Settings, "boss added " + bossName);
        }

        BaseBoss boss = Instantiate(bossPrefab, ActorsHolder).GetComponent<BaseBoss>();
        boss.Init(GameManager.Instance.SpawnZonesHolder.GetBossSpawnPosition());
        boss.SetRadarmarker(RadarSystem.Instance.AddRadarPoint(Color.blue,
                                                               boss));
        GameManager.Instance.RoundStats.BossLevelOnField = bossName;
    }

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so 0 to 14 missiles spawn, each turned by a
    /// whole-degree angle from 0 to 359.
    /// </summary>
    public void SpawnMissles()
    {
        int misslesCount = UnityEngine.Random.Range(0, 15);

        for (int i = 0; i < misslesCount; i++)
        {
            var missle = Instantiate(ResourcesManager.GetMissle("SimpleMissile"), ActorsHolder);
            MissleAttack attack = missle.GetComponent<MissleAttack>();
            attack.CachedTransform.rotation = Quaternion.Euler(0, 0, UnityEngine.Random.Range(0, 360));
        }
    }

    /// <summary>
    /// Falls back to the head's position when no spawn zones holder exists.
    /// </summary>
    public void SpawnEndPortal()
    {
        Vector2 endSpawnPos = MainSnake.HeadActor.Transform.position;
        if (GameManager.Instance.SpawnZonesHolder != null)
        {
            endSpawnPos =
                GameManager.Instance.SpawnZonesHolder.GetEndPortalSpawnPosition((Vector2) MainSnake.HeadActor.Transform.position);
        }

        GameObject portalInstace = GameManager.Instance.GamePool.GetPullable("FinishPortalActor");
        var portalTransform = portalInstace.GetComponent<Transform>();
        portalTransform.position = endSpawnPos;
    }

    /// <summary>
    /// LevelBounds is read as x = min X, z = max X, y = max Y and w = min Y. The result is false
    /// when the point is out of bounds or the drawn loot is ignored; the draw is used up either
    /// way. "Null" keys are always ignored, and "YOLO" is ignored while the main snake has
    /// IgnoreYOLO.
    /// </summary>
    public virtual bool SpawnLootAtLocalPosition(float _x, float _y, List<string> _ignoreList = null)
    {
        if (_x < GameManager.Instance.LevelBounds.x
            || _x > GameManager.Instance.LevelBounds.z
            || _y > GameManager.Instance.LevelBounds.y
            || _y < GameManager.Instance.LevelBounds.w)
        {
            return false;
        }

        var ignoreLootDrop =
            new List<string>()
            {
                "Null",
            };

        if (_ignoreList != null)
        {
            ignoreLootDrop.AddRange(_ignoreList);
        }

        if (MainSnake.IgnoreYOLO)
        {
            ignoreLootDrop.Add("YOLO");
        }

        DropTableModel lootKey = setting.RollModel.GameLoot.GetRandomGameplayLoot();
        if (ignoreLootDrop.Contains(lootKey.Value))
        {
            return false;
        }

        SpawnLootByName(new Vector3(_x, _y), lootKey.AssetName);
        return true;
    }

    public GameObject SpawnLootByName(Vector3 _posToSpawn, string _name)
    {
        var loot = GameManager.Instance.GamePool.GetPullable(_name);
        if (loot == null)
        {
            Debug.LogError("no pullable with name = " + _name);
        }

        var lootTransform = loot.GetComponent<Transform>();
        lootTransform.position = _posToSpawn;
        return loot;
    }

    /// <summary>
    /// Retries until _grantedAmount spawns succeed, so failed attempts do not count; zero or less
    /// spawns nothing. Each offset is pushed 32 units outward, and Mathf.Sign(0) is 1, so every
    /// axis lands 32 to radius+32 from the centre. For example, with radius 100, a draw of -40
    /// becomes -72 and 90 becomes 122.
    /// </summary>
    public void SpawnGrantedLootInRadius(float _xLocal, float _yLocal, float _radius, int _grantedAmount, List<string> _ignoreList = null)
    {
        var lootInWave = 0;
        while (lootInWave < _grantedAmount)
        {
            var xOfffset = UnityEngine.Random.Range(-_radius, _radius);
            xOfffset += 32f * Mathf.Sign(xOfffset);

            var yOfffset = UnityEngine.Random.Range(-_radius, _radius);
            yOfffset += 32f * Mathf.Sign(yOfffset);
            if (SpawnLootAtLocalPosition(_xLocal + xOfffset,
                _yLocal + yOfffset,
                _ignoreList))

            {
                lootInWave++;
            }
        }
    }

    #endregion

    #region CALLBACKS

    /// <summary>
    /// Pauses the game first so nothing runs while the panel is up; when pay-to-continue is
    /// disabled, it goes straight to the loss.
    /// </summary>
    public void OnMainSnakeDead(BaseSnake _snake, DeadReason _reason)
    {
        MainSnake.Dead -= OnMainSnakeDead;
        GameManager.Instance.GameMode.PauseGame();

        if (!payToContinueManager.Disabled)
        {
            EndGameModel endModel = GameManager.Instance.GetEndGameModel(true);

            ScreenController.Instance.Show<PayToContinuePanel>(false)
                            .Setup(payToContinueManager, endModel,
                                   OnPayAndContinue, OnAcceptLose);
        }
        else
        {
            OnAcceptLose();
        }
    }

    /// <summary>
    /// Rebuilds the snake's actors at a new spawn point and resubscribes its Dead handler before
    /// the game resumes.
    /// </summary>
    void OnPayAndContinue()
    {
        SetupMainSnake(camerafolower, false);
        GameManager.Instance.GameMode.ContinueGame();
    }

    /// <summary>
    /// Resumes time before leaving, since OnMainSnakeDead had set timeScale to 0.
    /// </summary>
    void OnAcceptLose()
    {
        GameManager.Instance.GameMode.ContinueGame();
        Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "Main snake is dead ");
        BattlePanel p = ScreenController.Instance.GetExistPanel<BattlePanel>();
        if (p != null)
        {
            p.OnGoBackToMap();
        }
        else
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "snake is dead and we do not have BattlePanel");
        }
    }

    /// <summary>
    /// The squad bonus changes _modelToAdd itself and applies only to the main snake, so callers
    /// pass a copy. The actor is created far off-field until the snake places it.
    /// </summary>
    public void AddplayerToSnake(ActorModel _modelToAdd, BaseSnake _owner)
    {
        var actorObj = Instantiate(ResourcesManager.GetActor(), Vector3.one * -100000, Quaternion.identity,
                                   ActorsHolder);
        BaseActor actor = actorObj.GetComponent<BaseActor>();
        if (_owner != null && _owner.IsMainSnake && setting.SquadBonusMatchModel != null)
        {
            setting.SquadBonusMatchModel.ApplyBonusToActor(_modelToAdd);
        }

        actor.SetModel(_modelToAdd);
        _owner.AddPlayer(actor);
    }

    /// <summary>
    /// Every kill is counted. Before the objective is done, each death spawns one replacement
    /// squad, which keeps LevelAICount squads on the field while the main snake lives.
    /// </summary>
    protected void AISnakeDead(BaseSnake _snake, DeadReason _reason)
    {
        GameManager.Instance.RoundStats.SquadsKilled++;

        if (taskDone)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GamePlay, "all ai snakes are created");
        }
        else
        {
            AddSnakes(1);
        }
    }

    #endregion

    #region EFFECTS

    /// <summary>
    /// These add and remove helpers act only on the actors in the main snake at the moment of the
    /// call; actors added later do not get the effect.
    /// </summary>
    public void AddEffectsToAll(AbilityEffectModel effect)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.AddEffect(effect);
        }
    }

    public void AddEffectsToAll(List<AbilityEffectModel> effects)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.AddEffect(effects);
        }
    }

    public void RemoveEffectsToAll(AbilityEffectModel effect)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.RemoveEffect(effect);
        }
    }

    public void RemoveEffectsToAll(List<AbilityEffectModel> effects)
    {
        foreach (var actor in MainSnake.ActorsInSnake)
        {
            actor.ModelComponent.RemoveEffect(effects);
        }
    }

    /// <summary>
    /// Lets subscribers to Destoy clean up when this component is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        if (Destoy != null)
        {
            Destoy();
        }
    }

    #endregion

    #region PAUSE

    /// <summary>
    /// Setting timeScale to 0 also stops physics and scaled time, while Update returns early on
    /// GamePaused.
    /// </summary>
    public void PauseGame()
    {
        GameFlowManager.PauseGame();
        GamePaused = true;
        Time.timeScale = 0f;
    }

    /// <summary>
    /// Sets timeScale back to 1 whatever it was before the pause.
    /// </summary>
    public void ContinueGame()
    {
        GameFlowManager.ContinueGame();
        GamePaused = false;
        Time.timeScale = 1f;
    }

    #endregion

    /// <summary>
    /// Hook for subclasses to change the delta that movement subscribers get.
    /// </summary>
    protected virtual void SendUpdateCallForMovements(float deltaTime)
    {
        if (UpdateCall != null)
        {
            UpdateCall(deltaTime);
        }
    }

    #region MONOBEHAVIOUR

    /// <summary>
    /// Effects update before movement. The tick resets time to 0 instead of subtracting 1, so
    /// overshoot is dropped: 0.98 + 0.05 gives 1.03, the event fires and the 0.03 is lost.
    /// </summary>
    private void Update()
    {
        if (GamePaused)
        {
            return;
        }

        float deltaTime = Time.deltaTime;
        effectController.UpdateAllEffects(deltaTime);

        SendUpdateCallForMovements(deltaTime);

        time += deltaTime;
        GameManager.Instance.RoundStats.TimeSpentInGame += deltaTime;

        if (time >= 1f)
        {
            time = 0f;
            EventsSystem.ProccessEvent(secondEvent);
        }

        if (LootMagnetTimeLeft > 0f)
        {
            LootMagnetTimeLeft -= deltaTime;
        }
    }

    #endregion

    #region EXTRACT_STATS

    /// <summary>
    /// Lists IDs in init order and keeps duplicates.
    /// </summary>
    public List<string> GetUsedCharacters()
    {
        if (setting == null || setting.ActorModelsToInit == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "No characters used");
            return new List<string>();
        }
        List<string> used = new List<string>();
        for (int i = 0; i < setting.ActorModelsToInit.Count; i++)
        {
            used.Add(setting.ActorModelsToInit[i].ID);
        }

        return used;
    }

    /// <summary>
    /// Used IDs minus those still in the main snake. List.Remove drops only the first match, so
    /// with two actors of one ID and one alive, that ID is reported dead once.
    /// </summary>
    public List<string> GetDeadCharacters()
    {
        if (setting == null || setting.ActorModelsToInit == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GamePlay, "No characters used");
            return new List<string>();
        }

        List<string> dead = GetUsedCharacters();

        foreach (BaseActor actor in MainSnake.ActorsInSnake)
        {
            string id = actor.Model.ID;
            dead.Remove(id);
        }

        return dead;
    }

    #endregion

    /// <summary>
    /// Replaces any magnet time still left instead of adding to it.
    /// </summary>
    public void TurnOnLootMagnet(string _effect, float _magnetTime)
    {
        LootMagnetTimeLeft = _magnetTime;
        effectController.AddEffect(MainSnake.SnakeId, _effect, _magnetTime);
    }


    /// <summary>
    /// Returns 150 for every group; subclasses override it.
    /// </summary>
    public virtual float GetHealthBasedOnDamagableGroup(SpriteDamagableGroup _group)
    {
        return 150f;
    }
}
