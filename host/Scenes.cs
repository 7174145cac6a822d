using System;
using System.Collections.Generic;
using System.Reflection;
using Scripts.UI.Panels.EsportReward;
using Scripts.UI.Panels.LevelUp;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// What each scene holds, in place of Unity's scene files: the root objects and the values that
    /// only the scene sets. The engine stand-in fills every other serialized reference of a new
    /// root with a blank placeholder before Awake.
    /// </summary>
    public static class Scenes
    {
        public const string Boot = "Loader";
        public const string Main = "Main";
        public const string Game = "GameScene";
        public const string TutorialGame = "TutorialGameScene";
        public const string ActorEditors = "ActorEditors";

        public static readonly string[] LevelNames = { "Office", "Mall", "MusicFestival" };

        public static void Register()
        {
            SceneManager.RegisterScene(Boot, BuildBoot);
            SceneManager.RegisterScene(Main, BuildMain);
            SceneManager.RegisterScene(Game, () => BuildGame<SimpleGameMode>());
            SceneManager.RegisterScene(TutorialGame, () => BuildGame<TutorialGameMode>());
            SceneManager.RegisterScene(ActorEditors, BuildActorEditors);
            BuildPrefabs();
            BuildPanelPrefabs();
            BuildSquadSlots();
            BuildTabBars();
            BuildMapAndRewardPrefabs();
            BuildDevToolPrefabs();
        }

        private static void BuildBoot()
        {
            GameObject root = BuildScreenRoot();
            Root<LoaderPanel>("LoaderPanel").transform.SetParent(root.transform, false);
            Scripts.UI.Rewards.PlayerRewardsPanel rewards = Root<Scripts.UI.Rewards.PlayerRewardsPanel>("PlayerRewardsPanel");
            rewards.transform.SetParent(root.transform, false);
            // The XP bar's LevelUp clip, whose animation event calls UpdateLevelUpText.
            Engine.FillPlaceholders(rewards.gameObject);
            Scripts.UI.Rewards.PlayerExperienceView bar = Get<Scripts.UI.Rewards.PlayerExperienceView>(rewards, "playerExperienceView");
            Get<Animator>(bar, "animator").runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("Idle")
                .AddState("LevelUp", 1f, ScriptableObject.CreateInstance<LevelUpClipEvent>())
                .AddTransition(null, "LevelUp", -1f, new AnimatorCondition("LevelUp", AnimatorConditionMode.If))
                .AddTransition("LevelUp", "Idle", 1f);
            BuildRewardPopup(rewards);
        }

        /// <summary>
        /// The reward popup's show/hide animator settles in ShownIdle or HidenIdle as IsShown says.
        /// </summary>
        private static void BuildRewardPopup(Scripts.UI.Rewards.PlayerRewardsPanel _rewards)
        {
            Scripts.UI.Rewards.ShowHideAnimator popup = Get<Scripts.UI.Rewards.ShowHideAnimator>(Get<Scripts.UI.Rewards.AnimatedRewardView>(_rewards, "animatedRewardView"), "showHideAnimator");
            Get<Animator>(popup, "animator").runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("HidenIdle").AddState("ShownIdle")
                .AddTransition(null, "ShownIdle", -1f, new AnimatorCondition("IsShown", AnimatorConditionMode.If))
                .AddTransition(null, "HidenIdle", -1f, new AnimatorCondition("IsShown", AnimatorConditionMode.IfNot));
        }

        private static void BuildMain()
        {
            BuildScreenRoot();
            Root<StoreManager>("StoreManager");
            Root<LocalPushNotificationsManager>("LocalPushNotificationsManager");
            Root<DynamicLinksHandler>("DynamicLinksHandler");
            MainController controller = Root<MainController>("MainController");
            controller.LevelSetups = new List<LevelSetup>();
            foreach (string name in LevelNames)
            {
                controller.LevelSetups.Add(Level(name));
            }
            controller.TutorialLevelSetup = Level(LevelNames[0]);
        }

        /// <summary>
        /// One root: the manager, its game mode (actors under it), the camera with the battle's
        /// listener, the ground with its wall and one tileset template (spawn zones, and crates
        /// outside the tutorial), and the battle's singletons.
        /// </summary>
        private static void BuildGame<T>() where T : SimpleGameMode
        {
            GameObject root = new GameObject("GameManager");
            root.SetActive(false);
            GameManager manager = root.AddComponent<GameManager>();
            T mode = Child<T>("GameMode", root.transform);
            Set(mode, "actorsHolder", Child<Transform>("Actors", mode.transform));
            CameraFolower camera = Child<CameraFolower>("Camera", root.transform);
            Set(camera, "battleAudioListener", camera.gameObject.AddComponent<AudioListener>());
            LevelGround ground = Child<LevelGround>("Ground", root.transform);
            WallObstacle wall = Child<RectTransform>("Wall", ground.transform).gameObject.AddComponent<WallObstacle>();
            wall.gameObject.SetActive(false);
            Set(wall, "boxCollider", Trigger(wall.gameObject, 0));
            Set(wall, "thisWallImage", wall.gameObject.AddComponent<Image>());
            Set(wall, "imagePrefab", Child<Image>("WallImage", wall.transform));
            OutOfFieldObstacle outOfField = Child<RectTransform>("OutOfField", wall.transform).gameObject.AddComponent<OutOfFieldObstacle>();
            Trigger(outOfField.gameObject, 0);
            Set(wall, "outOfFieldObstacle", outOfField);
            Set(ground, "wallPrefab", wall);
            Transform tileset = Child<Transform>("Tileset", ground.transform);
            tileset.gameObject.SetActive(false);
            Transform zones = Child<Transform>("Zones", tileset);
            Zone(zones, SpawnPointType.Player, new Vector2(384, -384), 2);
            Zone(zones, SpawnPointType.Enemy, new Vector2(96, -672), 1);
            Zone(zones, SpawnPointType.Boss, new Vector2(672, -96), 1);
            Set(ground, "tilesets", new List<GameObject> { tileset.gameObject });
            foreach (string holder in new[] { "spawnZones", "mapObjects", "pullHolder", "itemsLayer" })
            {
                Set(manager, holder, Child<Transform>(holder, root.transform));
            }
            Set(manager, "gameMode", mode);
            Set(manager, "cameraFolower", camera);
            Set(manager, "ground", ground);
            manager.increaseHealthAnimation = new List<Sprite>();
            manager.decreaseHealthAnimation = new List<Sprite>();
            Child<InputManager>("InputManager", root.transform);
            Child<RadarSystem>("RadarSystem", root.transform);
            Child<SoundsPlayer>("SoundsPlayer", root.transform);
            if (mode is TutorialGameMode tutorial)
            {
                BuildTutorialRound(tutorial, zones);
            }
            else
            {
                BuildCrates(tileset);
            }
            Engine.FillPlaceholders(root);
            root.SetActive(true);
        }

        /// <summary>
        /// The tutorial round's layout for its scripted swipes: the squad starts on the left, the
        /// crate whose loot is the tutorial parcel lies on its last way down, the two enemies and
        /// the portal below.
        /// </summary>
        private static void BuildTutorialRound(TutorialGameMode _mode, Transform _zones)
        {
            _zones.Find("zone" + SpawnPointType.Player).localPosition = new Vector2(192, -384);
            _zones.Find("zone" + SpawnPointType.Player).GetComponent<SpawnPointZone>().TilesRight = 1;
            _mode.destructable = Crate(_mode.transform, new Vector2(544, -320));
            _mode.enemyPos1 = Child<Transform>("EnemyPos1", _mode.transform);
            _mode.enemyPos1.localPosition = new Vector2(544, -448);
            _mode.enemyPos2 = Child<Transform>("EnemyPos2", _mode.transform);
            _mode.enemyPos2.localPosition = new Vector2(544, -608);
            _mode.portalPos = Child<Transform>("PortalPos", _mode.transform);
            _mode.portalPos.localPosition = new Vector2(544, -672);
            _mode.containerTutorial = Resources.Load<TutorialContainerActor>("Prefabs/Collectables/ContainerTutorial").gameObject;
            Trigger(_mode.containerTutorial, 64);
        }

        /// <summary>
        /// The destroyable crates of a level's tileset: each drops the roll's gameplay loot when
        /// destroyed.
        /// </summary>
        private static void BuildCrates(Transform _tileset)
        {
            foreach (Vector2 position in new[] { new Vector2(192, -192), new Vector2(576, -192), new Vector2(192, -576), new Vector2(576, -576) })
            {
                Crate(_tileset, position);
            }
        }

        /// <summary>One destroyable crate: its sprite, trigger, health and damage.</summary>
        private static DamagableComponent Crate(Transform _parent, Vector2 _position)
        {
            SpriteDamagable crate = Child<SpriteDamagable>("Crate", _parent);
            crate.transform.localPosition = _position;
            Trigger(crate.gameObject, 32);
            crate.gameObject.AddComponent<HealthComponent>();
            return crate.gameObject.AddComponent<DamagableComponent>();
        }

        /// <summary>
        /// What the prefabs hold beyond blank placeholders: trigger sizes, loot amounts, the type of
        /// a template that a plain GameObject field holds, and how many items a list holds.
        /// </summary>
        private static void BuildPrefabs()
        {
            Trigger(Resources.Load<BaseActor>("Prefabs/Actor").gameObject, 24);
            Trigger(Resources.Load<FinishPortalActor>("Prefabs/Collectables/FinishPortalActor").gameObject, 64);
            foreach (int amount in new[] { 10, 20 })
            {
                CoinActor coin = Resources.Load<CoinActor>("Prefabs/Collectables/Coins_" + amount);
                coin.amount = amount;
                Trigger(coin.gameObject, 32);
                XpActor xp = Resources.Load<XpActor>("Prefabs/Collectables/XP_" + amount);
                xp.amount = amount;
                Trigger(xp.gameObject, 32);
            }
            // The power-ups that the gameplay drop tables name, and the destroyed crate's effect.
            Trigger(Resources.Load<UberPowerUpActor>("Prefabs/Collectables/PowerUp_BOMB100").gameObject, 32);
            Trigger(Resources.Load<YOLOPowerUpActor>("Prefabs/Collectables/PowerUp_YOLO").gameObject, 32);
            Resources.Load<DestroyedObjectLootFieldComponent>("Prefabs/Collectables/DamagableDestroyedVFX");
            // The roll panel's reels speed up to 60 pixels a frame.
            RollPanel roll = Resources.Load<RollPanel>("Panels/RollPanel");
            foreach (string reel in new[] { "difficultyRollElementView", "modeRollElementView", "lootRollElementView" })
            {
                Set(Get<RollElementView>(roll, reel), "maxSpeed", 60f);
            }
            // The battle panel's effect icon template is an icon view.
            GameObject effect = Get<GameObject>(Get<EffectsGridView>(Resources.Load<BattlePanel>("Panels/BattlePanel"), "effectsGrid"), "effectElement");
            Carry<EffectElementView>(effect);
            // The daily reward's day template and its award rows, the arena's spawn platforms, and
            // the esport result's one item a round, each with its reward box template.
            DailyRewardElementView day = Carry<DailyRewardElementView>(Get<GameObject>(Resources.Load<DailyRewardPanel>("Panels/DailyRewardPanel"), "objectToClone"));
            Carry<SubInventoryElementView>(Get<GameObject>(Get<AwardView>(day, "awardView"), "objectToClone"));
            // The arena holds a platform for each character of the largest collection (11).
            InventoryArenaView arena = Get<InventoryArenaView>(Get<object>(Resources.Load<CharacterInventoryPanel>("Panels/CharacterInventoryPanel"), "scrollRectExtentionArenaModel"), "elementPrefab");
            List<RectTransform> points = Get<List<RectTransform>>(arena, "spawnPointsList");
            while (points.Count < 11)
            {
                points.Add(Child<RectTransform>("spawnPointsList" + points.Count, arena.transform));
            }
            foreach (RectTransform point in points)
            {
                Carry<ArenaSelectedPlatform>(point.gameObject);
            }
            ESportRewardPanel reward = Resources.Load<ESportRewardPanel>("Panels/ESportRewardPanel");
            foreach (string rounds in new[] { "horizontalEsportItems", "verticalEsportItems" })
            {
                EsportRewardItem[] items = new EsportRewardItem[5];
                Array.Copy(Get<EsportRewardItem[]>(reward, rounds), items, 5);
                Set(reward, rounds, items);
                foreach (EsportRewardItem item in items)
                {
                    Carry<EsportRewardBoxItem>(Get<GameObject>(Get<object>(item, "rewardBox"), "prefab"));
                }
            }
        }

        /// <summary>
        /// The screens' prefabs: the shop's blocks each show one shop type and make ShopItemCards;
        /// the esport tabs each hold their tournament, unlocked; the level-up animator settles in
        /// LU_idle_show or LU_idle_hide as isShown says; the map holds the esport notification and
        /// its lockable buildings.
        /// </summary>
        private static void BuildPanelPrefabs()
        {
            List<ShopCategoryBlockView> blocks = Get<List<ShopCategoryBlockView>>(Resources.Load<ShopPanel>("Panels/ShopPanel"), "shopBlocks");
            for (int i = 0; i < blocks.Count; i++)
            {
                Set(blocks[i], "shopType", (ShopType)i);
                Carry<ShopItemCard>(Get<GameObject>(blocks[i], "shopItemPrefab"));
            }
            ESportPanelNew esports = Resources.Load<ESportPanelNew>("Panels/ESportPanelNew");
            for (int i = 0; i < 4; i++)
            {
                Set(Get<ESportTabElement>(esports, "eSportTab_" + i), "tournamentID", "ESport_" + (i + 1));
                Get<GameObject>(Get<TabButton>(esports, (i == 0 ? "e" : "E") + "SportTabButton_" + i), "lockImage").SetActive(false);
            }
            Get<Animator>(Get<object>(Resources.Load<LevelUpPanel>("Panels/LevelUpPanel"), "levelUpAnimator"), "animator").runtimeAnimatorController = new RuntimeAnimatorController()
                .AddState("LU_idle_hide").AddState("LU_idle_show")
                .AddTransition(null, "LU_idle_show", -1f, new AnimatorCondition("isShown", AnimatorConditionMode.If))
                .AddTransition(null, "LU_idle_hide", -1f, new AnimatorCondition("isShown", AnimatorConditionMode.IfNot));
            CityMapPanel map = Resources.Load<CityMapPanel>("Panels/CityMapPanel");
            Carry<EsportsTournamentNotification>(map.gameObject);
            List<MapBuilding> buildings = Get<List<MapBuilding>>(map.gameObject.AddComponent<BuildingHandler>(), "mapBuildings");
            foreach (BuildingID id in new[] { BuildingID.Esport, BuildingID.Jobs })
            {
                LockBuilding lockBuilding = Child<LockBuilding>(id + "Lock", map.transform);
                Set(lockBuilding, "buildingID", id);
                MapBuilding building = new MapBuilding();
                Set(building, "buildingID", id);
                Set(building, "canBeLocked", true);
                Set(building, "lockBuilding", lockBuilding);
                buildings.Add(building);
            }
        }

        /// <summary>The squad screens' slot cards, each with its slot's index.</summary>
        private static void BuildSquadSlots()
        {
            List<SelectCharacterCardItem[]> squads = new List<SelectCharacterCardItem[]> { Get<SelectCharacterCardItem[]>(Resources.Load<SelectSquadPanel>("Panels/SelectSquadPanel"), "selectCharacterCardItem") };
            ESportPanelNew esports = Resources.Load<ESportPanelNew>("Panels/ESportPanelNew");
            for (int i = 0; i < 4; i++)
            {
                squads.Add(Get<SelectCharacterCardItem[]>(Get<ESportTabElement>(esports, "eSportTab_" + i), "selectCharacterCardItem"));
            }
            foreach (SelectCharacterCardItem[] cards in squads)
            {
                for (int i = 0; i < cards.Length; i++)
                {
                    Set(cards[i], "slotIndex", i);
                }
            }
        }

        /// <summary>
        /// The tab bars: each tab button belongs to its panel's bar and calls the handler that the
        /// prefab wires to it; the leaderboard's period bar reloads its tab when a tier tab presses
        /// it again; the inventory's tab fields hold their own tab types.
        /// </summary>
        private static void BuildTabBars()
        {
            LeaderboardPanel leaderboard = Resources.Load<LeaderboardPanel>("Panels/LeaderboardPanel");
            TabBar(leaderboard, Child<BaseTabBar>("TabBar", leaderboard.transform), ("tabButton_0", leaderboard.OnBasicTabActivated),
                ("tabButton_1", leaderboard.OnLowKeyTabActivated), ("tabButton_2", leaderboard.OnBoujeeTabActivated), ("tabButton_3", leaderboard.OnGoatTabActivated));
            LeaderboardTabView board = Get<LeaderboardTabView>(leaderboard, "tab_0");
            BaseTabBar periods = Get<BaseTabBar>(board, "baseTabBar");
            Set(periods, "canActivatedAgain", true);
            TabBar(board, periods, ("tabButton_0", board.OnDailyTabActicatad), ("tabButton_1", board.OnWeekTabActicatad), ("tabButton_2", board.OnAllTimeTabActicatad));
            ESportPanelNew esports = Resources.Load<ESportPanelNew>("Panels/ESportPanelNew");
            TabBar(esports, Child<BaseTabBar>("TabBar", esports.transform), ("eSportTabButton_0", esports.OnBasicTabActivated),
                ("ESportTabButton_1", esports.OnLowKeyTabActivated), ("ESportTabButton_2", esports.OnBoujeeTabActivated), ("ESportTabButton_3", esports.OnGoatTabActivated));
            InventoryPanel inventory = Resources.Load<InventoryPanel>("Panels/InventoryPanel");
            Set(InventoryTab<InventoryCharactersTab>(inventory, "charactersTab"), "inventoryPanel", inventory);
            InventoryTab<InventoryItemsTab>(inventory, "itemsTab");
            InventoryTab<InventoryChestsTab>(inventory, "chestsTab");
            Engine.FillPlaceholders(inventory.gameObject);
            TabBar(inventory, Child<BaseTabBar>("TabBar", inventory.transform), ("charactersTabButton", inventory.OnCharactersTabActivated),
                ("itemsTabButton", inventory.OnItemsTabActivated), ("chestTabButton", inventory.OnChestsTabActivated));
        }

        private static void TabBar(Component _owner, BaseTabBar _bar, params (string field, UnityAction handler)[] _tabs)
        {
            List<TabButton> buttons = new List<TabButton>();
            foreach ((string field, UnityAction handler) in _tabs)
            {
                TabButton button = Get<TabButton>(_owner, field);
                Set(button, "tabBar", _bar);
                Get<UnityEvent>(button, "onTabActivated").AddPersistentListener(handler);
                Get<Button>(button, "button").onClick.AddPersistentListener(button.OnTabClick);
                buttons.Add(button);
            }
            Set(_bar, "tabButtonsList", buttons);
        }

        /// <summary>The inventory's tab object carries its own tab type in place of a blank tab.</summary>
        private static T InventoryTab<T>(InventoryPanel _inventory, string _field) where T : BaseTabPanel
        {
            BaseTabPanel blank = Get<BaseTabPanel>(_inventory, _field);
            T tab = blank.gameObject.AddComponent<T>();
            UnityEngine.Object.DestroyImmediate(blank);
            Set(_inventory, _field, tab);
            return tab;
        }

        /// <summary>
        /// The map's locks share one floating text manager; the wallet cells draw their own icon
        /// and count (no fly item); each esport result side claims the reward boxes of its rounds.
        /// </summary>
        private static void BuildMapAndRewardPrefabs()
        {
            CityMapPanel map = Resources.Load<CityMapPanel>("Panels/CityMapPanel");
            MovableManager texts = Child<MovableManager>("LevelTexts", map.transform);
            Set(texts, "prefab", Resources.Load<MovableText>("Prefabs/UI/MovableText").gameObject);
            Set(texts, "defaultStartPosition", Child<Transform>("TextsStart", texts.transform));
            Set(texts, "maxCountOfMovables", 3);
            foreach (LockBuilding lockBuilding in map.GetComponentsInChildren<LockBuilding>(true))
            {
                Set(lockBuilding, "movableManager", texts);
            }
            foreach (SubInventoryElementView cell in Get<List<SubInventoryElementView>>(map.subInventoryPanel, "uiElementList"))
            {
                Set(cell, "flyItemView", null);
            }
            ESportRewardPanel reward = Resources.Load<ESportRewardPanel>("Panels/ESportRewardPanel");
            foreach (string side in new[] { "horizontal", "vertical" })
            {
                List<Scripts.UI.Rewards.Fly.FlyItemsTypedContainerView> boxes = new List<Scripts.UI.Rewards.Fly.FlyItemsTypedContainerView>();
                foreach (EsportRewardItem item in Get<EsportRewardItem[]>(reward, side + "EsportItems"))
                {
                    boxes.Add(Get<Scripts.UI.Rewards.Fly.FlyItemsTypedContainerView>(Get<EsportRewardBox>(item, "rewardBox"), "flyItemsContainer"));
                }
                Set(Get<Scripts.UI.Rewards.Fly.FlyItemsListContainersView>(reward, side + "RewardsContainersView"), "listContainers", boxes);
            }
        }

        /// <summary>The dev tools' sliders: the debug panel adds up to 1000 XP, the font test sets sizes up to 100.</summary>
        private static void BuildDevToolPrefabs()
        {
            Get<Slider>(Resources.Load<DebugPanel>("Panels/DebugPanel"), "slider").maxValue = 1000f;
            Get<Slider>(Resources.Load<FontTestPanel>("Panels/FontTestPanel"), "slider").maxValue = 100f;
        }

        /// <summary>The XP bar's LevelUp clip event, sent to the bar that owns the animator.</summary>
        private class LevelUpClipEvent : StateMachineBehaviour
        {
            public override void OnStateEnter(Animator _animator, AnimatorStateInfo _stateInfo, int _layerIndex)
            {
                Scripts.UI.Rewards.PlayerRewardsPanel.PlayerExperience.UpdateLevelUpText();
            }
        }

        /// <summary>
        /// The actor editors' scene: both editors of actors.json, each with its dropdown, preview,
        /// row templates (under an inactive holder) and the parent its rows go under.
        /// </summary>
        private static void BuildActorEditors()
        {
            Transform root = Root<RectTransform>("Canvas");
            ActorEditor(Child<ActorSettingsRedactor>("ActorSettingsRedactor", root));
            ActorLevelsSettingsRedactor levels = Child<ActorLevelsSettingsRedactor>("ActorLevelsSettingsRedactor", root);
            Set(levels, "levelInRecordsParent", Child<RectTransform>("LevelRow", ActorEditor(levels)));
        }

        /// <summary>Returns the editor's holder of row templates.</summary>
        private static Transform ActorEditor(MonoBehaviour _editor)
        {
            Set(_editor, "dropdown", Child<Dropdown>("Dropdown", _editor.transform));
            Set(_editor, "keysetter", Child<MaterilaKeySetter>("Preview", _editor.transform));
            Transform templates = Child<RectTransform>("Templates", _editor.transform);
            templates.gameObject.SetActive(false);
            Set(_editor, "settingsRecord", Child<SettingsRecordItem>("SettingsRecord", templates));
            Set(_editor, "twoSettingsRecord", Child<TwoSettingsRecordItem>("TwoSettingsRecord", templates));
            Set(_editor, "dropdownSettingsRecord", Child<DropdownSettingsRecordItem>("DropdownSettingsRecord", templates));
            Set(_editor, "recordsParent", Child<RectTransform>("Records", _editor.transform));
            return templates;
        }

        private static T Carry<T>(GameObject _template) where T : Component
        {
            T item = _template.AddComponent<T>();
            Engine.FillPlaceholders(_template);
            return item;
        }

        private static T Child<T>(string _name, Transform _parent) where T : Component
        {
            GameObject child = new GameObject(_name);
            child.transform.SetParent(_parent, false);
            return child.GetComponent<T>() ?? child.AddComponent<T>();
        }

        private static BoxCollider2D Trigger(GameObject _owner, float _size)
        {
            BoxCollider2D box = _owner.GetComponent<BoxCollider2D>() ?? _owner.AddComponent<BoxCollider2D>();
            box.size = new Vector2(_size, _size);
            box.isTrigger = true;
            return box;
        }

        private static void Zone(Transform _zones, SpawnPointType _type, Vector2 _position, int _tiles)
        {
            SpawnPointZone zone = Child<SpawnPointZone>("zone" + _type, _zones);
            zone.transform.localPosition = _position;
            zone.PointType = _type;
            zone.TilesRight = _tiles;
        }

        /// <summary>A private serialized field, as the scene or prefab file sets it.</summary>
        public static void Set(object _target, string _field, object _value)
        {
            Field(_target, _field).SetValue(_target, _value);
        }

        public static T Get<T>(object _target, string _field)
        {
            return (T)Field(_target, _field).GetValue(_target);
        }

        private static FieldInfo Field(object _target, string _field)
        {
            Type type = _target.GetType();
            while (type.GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public) == null)
            {
                type = type.BaseType;
            }
            return type.GetField(_field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        }

        private static GameObject BuildScreenRoot()
        {
            GameObject root = new GameObject("Canvas");
            root.AddComponent<RectTransform>();
            root.AddComponent<UIRoot>();
            root.AddComponent<ScreenController>();
            root.AddComponent<SoundsPlayer>();
            root.AddComponent<EventSystem>();
            return root;
        }

        private static T Root<T>(string _name) where T : Component
        {
            return new GameObject(_name).AddComponent<T>();
        }

        private static LevelSetup Level(string _name)
        {
            LevelSetup level = ScriptableObject.CreateInstance<LevelSetup>();
            level.Name = _name;
            level.MapSetupsCount = 1;
            level.ImagesToSetupTop = new List<Sprite> { Resources.Load<Sprite>("Levels/" + _name + "Top") };
            level.ImagesToSetupBottom = new List<Sprite> { Resources.Load<Sprite>("Levels/" + _name + "Bottom") };
            level.FirstBossName = _name + "Boss";
            return level;
        }
    }
}
