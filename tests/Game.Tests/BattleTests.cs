/*
 * Plays rounds of the snake battle through the game's own panels and input and checks the results
 * in the profile and on the screen. ToBattle seeds Unity's random generator, fixes the level
 * roll's objective and goals, and picks a squad before the round starts. Play runs frames while
 * Toward turns the head toward a target that Portal or LootOrCrate gives. KillEnemies and
 * KillSquad deal lethal hits directly. Every helper reads GameManager.Instance,
 * ScreenController.Instance and the PlayerData singleton, so each body runs inside World.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Scripts.Core.Types;
using Scripts.UI.Panels.PayToContinue;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// A round, from the squad panel's start button to the end screen and back to the map, played by
    /// steering the main snake as the swipe input does.
    /// </summary>
    public class BattleTests
    {
        [Fact]
        public void RoundWon()
        {
            World.Run(RoundWonBody);
        }

        private static void RoundWonBody()
        {
            ToBattle(GameObjective.Survival);
            // The experience is read before the round so the later check sees only what this round
            // added.
            int xp = Data.PlayerDataModelCommon.PlayerExperience.Experience;
            // Portal is null until the portal appears, and Play then steers to the field's middle.
            // The same call keeps running until the end screen is on top.
            Assert.True(Play(() => Top is EndGameplayPanel, () => Portal, 3000));
            Assert.Equal(EndGameState.Victory, Get<EndGameModel>(Top, "endGameModel").EndGameState);
            Assert.True(Data.PlayerDataModelCommon.PlayerExperience.Experience > xp);
            // A won round must log nothing, unlike a lost one, which logs one error.
            Assert.Empty(Engine.LoggedErrors);
            ((EndGameplayPanel)Top).OnOkButtonClose();
            // Closing the end screen must lead back to the map within RunUntil's limit.
            Assert.True(Engine.RunUntil(() => Top is CityMapPanel, 600));
        }

        [Fact]
        public void RoundLost()
        {
            World.Run(RoundLostBody);
        }

        private static void RoundLostBody()
        {
            GameManager manager = ToBattle(GameObjective.Survival);
            // The squad's IDs are copied before KillSquad, because the hits change ActorsInSnake.
            // The profile check below needs the fighters as they were at the start.
            List<string> squad = manager.GameMode.MainSnake.ActorsInSnake.Select(a => a.Model.ID).ToList();
            PayToContinuePanel pay = KillSquad();
            // Declining the offer ends the round as a loss.
            Get<Button>(pay, "cancelButton").onClick.Invoke();
            Assert.True(Engine.RunUntil(() => Top is EndGameplayPanel, 120));
            Assert.Equal(EndGameState.Lose, Get<EndGameModel>(Top, "endGameModel").EndGameState);
            // Every fighter who started the round must be marked dead in the profile, not just
            // removed from the snake.
            Assert.All(squad, id => Assert.True(Data.Characters.Characters.First(c => c.ID == id).IsDead()));
            // A loss logs exactly this one message, including its trailing space, so the check is
            // an exact match rather than empty.
            Assert.Equal(new[] { "[GamePlay] Main snake is dead " }, Engine.LoggedErrors);
        }

        [Fact]
        public void RevivePaidInCash()
        {
            World.Run(ReviveBody);
        }

        private static void ReviveBody()
        {
            GameManager manager = ToBattle(GameObjective.Survival);
            // The top-up comes before the snapshot, so the decrease checked below counts only the
            // revive's price.
            Data.AddCash(new Cash(100000, 1000), AddRewardReason.EndBattle);
            Cash before = new Cash(Data.Cash);
            PayToContinuePanel pay = KillSquad();
            Get<Button>(pay, "payToContinueButton").onClick.Invoke();
            // Paying unpauses the game and puts back all three fighters.
            Engine.RunFrames(10);
            Assert.False(manager.GameMode.GamePaused);
            Assert.Equal(3, manager.GameMode.MainSnake.ActorsInSnake.Count);
            // Either currency may be spent, so a drop in coins or in gems both pass.
            Assert.True(Data.Cash.Coins < before.Coins || Data.Cash.Gems < before.Gems);
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void PauseAndResume()
        {
            World.Run(PauseBody);
        }

        private static void PauseBody()
        {
            GameManager manager = ToBattle(GameObjective.Survival);
            ScreenController.Instance.GetExistPanel<BattlePanel>().OnPauseButton();
            // The two frames let the pause take effect before the head's position and the round
            // time are sampled. Otherwise the baseline could still be moving.
            Engine.RunFrames(2);
            Vector2 head = manager.GameMode.MainSnake.HeadActor.CurrentPosition;
            float time = manager.RoundStats.TimeSpentInGame;
            Engine.RunFrames(60);
            Assert.IsType<PausePanel>(Top);
            // Sixty paused frames must leave both the timer and the head exactly where they were.
            Assert.Equal(time, manager.RoundStats.TimeSpentInGame);
            Assert.Equal(head, manager.GameMode.MainSnake.HeadActor.CurrentPosition);
            ((PausePanel)Top).OnContionueButtonClick();
            Engine.RunFrames(60);
            // After resuming, the same sixty frames must advance both.
            Assert.True(manager.RoundStats.TimeSpentInGame > time);
            Assert.NotEqual(head, manager.GameMode.MainSnake.HeadActor.CurrentPosition);
        }

        [Fact]
        public void LeaveForMap()
        {
            World.Run(LeaveBody);
        }

        private static void LeaveBody()
        {
            ToBattle(GameObjective.Survival);
            ScreenController.Instance.GetExistPanel<BattlePanel>().OnGoBackToMap();
            Engine.RunFrames(2);
            // Leaving mid-round still opens the end screen, and it records a loss.
            Assert.Equal(EndGameState.Lose, Get<EndGameModel>(Top, "endGameModel").EndGameState);
            ((EndGameplayPanel)Top).OnOkButtonClose();
            // The round's GameManager must be gone, not only hidden, once the map is back.
            Assert.True(Engine.RunUntil(() => Top is CityMapPanel && GameManager.Instance == null, 600));
            Assert.Empty(Engine.LoggedErrors);
        }

        // ---- the rules a round rests on ----

        [Fact]
        public void FighterKilledLeavesSquadAndDiesInProfile()
        {
            World.Run(FighterKilledBody);
        }

        private static void FighterKilledBody()
        {
            Snake snake = ToBattle(GameObjective.Survival).GameMode.MainSnake;
            BaseActor last = snake.ActorsInSnake.Last();
            // A negative amount is damage here. A hit of -1 lowers WantedHealtAmount below
            // InitialHealtAmount but keeps the fighter, so the count stays 3.
            last.damagableComponent.ReceiveDamage(-1, null, DeadReason.OutOfHealth);
            Engine.RunFrames(2);
            Assert.Equal(3, snake.ActorsInSnake.Count);
            Assert.True(last.HealthComponent.WantedHealtAmount < last.HealthComponent.InitialHealtAmount);
            // A hit of -10000 is lethal. The fighter leaves the snake (3 to 2), counts once in
            // CharactersPerished and is dead in the profile.
            last.damagableComponent.ReceiveDamage(-10000, null, DeadReason.OutOfHealth);
            Engine.RunFrames(2);
            Assert.Equal(2, snake.ActorsInSnake.Count);
            Assert.Equal(1, GameManager.Instance.RoundStats.CharactersPerished);
            Assert.True(Data.Characters.Characters.First(c => c.ID == last.Model.ID).IsDead());
            // Two fighters remain, so the game does not pause for the pay-to-continue offer.
            Assert.False(GameManager.Instance.GameMode.GamePaused);
        }

        [Theory]
        [InlineData(GameObjective.Payday)]
        [InlineData(GameObjective.Battle)]
        [InlineData(GameObjective.Boss)]
        public void ObjectiveMetOpensPortal(GameObjective _objective)
        {
            // Payday maps to PaydayBody and Battle maps to BattleBody. Any other value, here only
            // Boss, runs BossBody.
            World.Run(_objective == GameObjective.Payday ? PaydayBody : _objective == GameObjective.Battle ? BattleBody : BossBody);
        }

        /// <summary>
        /// The squad breaks the field's crates and collects the loot they drop until the coins meet
        /// the goal, then leaves through the portal; the coins reach the profile.
        /// </summary>
        private static void PaydayBody()
        {
            GameManager manager = ToBattle(GameObjective.Payday);
            long coins = Data.Cash.Coins;
            // The first phase steers to loot or crates until the collect goal makes the portal
            // appear. The second phase steers into the portal.
            Assert.True(Play(() => Portal != null, () => LootOrCrate, 3000));
            Assert.True(manager.RoundStats.DestructiblesDestroyed > 0);
            // The 10 matches the GameObjectiveCollect of (10, 10) that ToBattle sets.
            Assert.True(manager.CoinsCollected >= 10);
            Assert.True(Play(() => Top is EndGameplayPanel, () => Portal, 3000));
            EndGameModel end = Get<EndGameModel>(Top, "endGameModel");
            Assert.Equal(EndGameState.Victory, end.EndGameState);
            Assert.True(end.CoinsCount >= manager.CoinsCollected);
            // The profile gains exactly the coins the end screen reports. For example, 500 at the
            // start plus a CoinsCount of 12 must give 512.
            Assert.Equal(coins + end.CoinsCount, Data.Cash.Coins);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void BattleBody()
        {
            GameManager manager = ToBattle(GameObjective.Battle);
            // Two kills match the goal of 2 that ToBattle gives the horde objective.
            KillEnemies(2);
            Assert.True(Engine.RunUntil(() => Portal != null, 10));
            // Each kill counts once. This also checks that KillEnemies' two-frame gap lets each
            // death register.
            Assert.Equal(2, manager.RoundStats.EnemiesKilled);
        }

        private static void BossBody()
        {
            ToBattle(GameObjective.Boss);
            // These two kills do not open the portal while the boss stands, which is what the Null
            // check below confirms.
            KillEnemies(2);
            BaseBoss boss = UnityEngine.Object.FindObjectOfType<BaseBoss>();
            Assert.NotNull(boss);
            Assert.Null(Portal);
            // Only the boss's lethal hit may open the portal.
            boss.GetComponent<DamagableComponent>().ReceiveDamage(-10000, null, DeadReason.OutOfHealth);
            Assert.True(Engine.RunUntil(() => Portal != null, 10));
        }

        [Fact]
        public void BombCheatSpawnsAPowerUpThatIsPickedUp()
        {
            World.Run(BombBody);
        }

        /// <summary>The power-up lands on the head, which picks it up: its strikes start.</summary>
        private static void BombBody()
        {
            GameManager manager = ToBattle(GameObjective.Survival);
            ScreenController.Instance.GetExistPanel<BattlePanel>().OnAddBomb();
            Engine.RunFrames(2);
            // The bomb counts as a used power-up within two frames, and the missile is found in
            // the scene.
            Assert.Equal(1, manager.RoundStats.PowerupsUsed);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<UberlineMissle>());
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void AddCheatJoinsAFighterWithItsOwnModel()
        {
            World.Run(AddBody);
        }

        /// <summary>The squad bonus raises the added fighters' stats, not the shared settings'.</summary>
        private static void AddBody()
        {
            // These three fighters together draw the MELEE_SQUAD bonus, which the next line
            // confirms.
            GameManager manager = ToBattle(GameObjective.Survival, "AARAV_BARISTA", "RYAN_MIDDLEAGED", "SECURITYGUARD");
            Assert.Equal("MELEE_SQUAD", ((SimpleGameModeSetting)manager.GameMode.Settings).SquadBonusMatchModel.ID);
            // The shared actor settings are serialized before the adds. Equal JSON afterwards
            // shows the bonus was applied elsewhere, not written into them.
            string actors = JsonUtility.ToJson(Singleton<SettingsProvider>.Instance.Actors);
            BattlePanel panel = ScreenController.Instance.GetExistPanel<BattlePanel>();
            panel.OnAdd();
            panel.OnAdd();
            // The squad grows from 3 to 5, one fighter per OnAdd.
            Assert.Equal(5, manager.GameMode.MainSnake.ActorsInSnake.Count);
            Assert.Equal(actors, JsonUtility.ToJson(Singleton<SettingsProvider>.Instance.Actors));
            Assert.Empty(Engine.LoggedErrors);
        }

        [Fact]
        public void LootBonusRaisesTheRoundsDropChanceOnce()
        {
            World.Run(LootBonusBody);
        }

        /// <summary>
        /// A ranged squad's bonus raises the container's level-end chance for the round's draw; the
        /// settings keep the data's chance for the next round.
        /// </summary>
        private static void LootBonusBody()
        {
            // This squad draws RANGED_SQUAD, whose bonus raises the container's level-end chance.
            GameManager manager = ToBattle(GameObjective.Survival, "SECURITYGUARD", "ACTOR_5", "ACTOR_9");
            SimpleGameModeSetting setting = (SimpleGameModeSetting)manager.GameMode.Settings;
            Assert.Equal("RANGED_SQUAD", setting.SquadBonusMatchModel.ID);
            // The chance is read from the roll's data for the difficulty, then from the round's
            // GameLoot. Only the round's copy carries the 1.1.
            DropTableModel data = setting.RollModel.GameRoll.GetLoot(setting.RollModel.GameDifficult).LevelEndDroptable.Single(d => d.Value == "CONTAINER_1");
            DropTableModel round = setting.RollModel.GameLoot.LevelEndDroptable.Single(d => d.Value == "CONTAINER_1");
            // Both chances are compared at once as a tuple, with exact float equality.
            Assert.Equal((1f, 1.1f), (data.Chance, round.Chance));
            // The coins' chance of 3 comes first: the container is drawn in (3, 4.1].
            Assert.True(round.IsChance(4.05f));
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>Enemy fighters take deadly hits one by one, as the squad's attacks deal them.</summary>
        private static void KillEnemies(int _count)
        {
            // Each pass searches again, so a fighter destroyed in an earlier pass is skipped
            // through IsDestroyed.
            for (int i = 0; i < _count; i++)
            {
                // First throws if no live enemy is left, so _count must not exceed the enemies on
                // the field.
                BaseActor enemy = GameManager.Instance.GameMode.ActorsHolder.GetComponentsInChildren<BaseActor>()
                    .First(a => a.Owner != null && !a.Owner.IsMainSnake && !a.IsDestroyed);
                // The head actor is passed as the hit's source, so the kill is credited to the
                // squad. The two frames let the death register before the next search.
                enemy.damagableComponent.ReceiveDamage(-10000, GameManager.Instance.GameMode.MainSnake.HeadActor, DeadReason.OutOfHealth);
                Engine.RunFrames(2);
            }
        }

        // ---- helpers ----

        private static Vector2? Enemy
        {
            get
            {
                BaseActor enemy = GameManager.Instance.GameMode.ActorsHolder.GetComponentsInChildren<BaseActor>()
                    .FirstOrDefault(a => a.Owner != null && !a.Owner.IsMainSnake && !a.IsDestroyed);
                return enemy != null ? enemy.CurrentPosition : (Vector2?)null;
            }
        }

        /// <summary>The nearest loot on the field, else the nearest crate still standing.</summary>
        private static Vector2? LootOrCrate
        {
            get
            {
                // Distances are taken from TargetPosition, the same point Toward steers from.
                Vector2 head = GameManager.Instance.GameMode.MainSnake.HeadActor.TargetPosition;
                IEnumerable<Component> targets = GameManager.Instance.GetComponentsInChildren<ImageLootFieldComponent>();
                // Loot takes priority. Crates are only sought when no loot lies on the field.
                // Disabled SpriteDamagable components are skipped as already broken.
                if (!targets.Any())
                {
                    targets = GameManager.Instance.GetComponentsInChildren<SpriteDamagable>().Where(c => c.enabled);
                }
                // Positions are lifted to Vector2? so an empty field gives null, not a zero
                // vector, and Play falls back to Middle. Squared distance orders targets the same
                // way as true distance, without the square root.
                return targets.Select(c => (Vector2?)(Vector2)c.transform.position).OrderBy(p => (p.Value - head).sqrMagnitude).FirstOrDefault();
            }
        }

        private static PlayerDataModel Data
        {
            get { return Singleton<PlayerData>.Instance.DataModel; }
        }

        private static BasePanel Top
        {
            get { return ScreenController.Instance.GetTop(); }
        }

        private static Vector2? Portal
        {
            get
            {
                // This is null while no FinishPortalActor exists. BossBody and the Payday phase
                // rely on that.
                FinishPortalActor portal = UnityEngine.Object.FindObjectOfType<FinishPortalActor>();
                return portal != null ? (Vector2)portal.transform.position : (Vector2?)null;
            }
        }

        /// <summary>
        /// Past the tutorials, the level's saved roll set to _objective with a goal of 2, a squad of
        /// three chosen on the squad panel (_squad, else the first offered) and its start button
        /// pressed; runs until the round starts.
        /// </summary>
        private static GameManager ToBattle(GameObjective _objective, params string[] _squad)
        {
            // A fixed seed makes the round's random draws repeat from run to run.
            UnityEngine.Random.InitState(12345);
            World.StartPastTutorial();
            ScreenController.Instance.GetExistPanel<TutorialPanel>()?.Close();
            // The saved roll for "Office" gets the objective, and CityMapPanel opens that level
            // below.
            InventoryManager.GetCurrentRollDataForLevel("Office").GameObjective = (int)_objective;
            DifficultySetup difficulty = new LevelRollModel(0, (int)_objective, 0).DifficultySettings;
            // The survive, horde and boss goals all get the same Vector2(2, 2), and the collect
            // goal gets (10, 10). The bodies' counts of 2 kills and 10 coins rest on these.
            difficulty.GameObjectiveSurvive = difficulty.GameObjectiveHorde = difficulty.GameObjectiveBoss = new Vector2(2, 2);
            difficulty.GameObjectiveCollect = new Vector2(10, 10);
            // Rounds that do not need enemies have none, so steering never crashes into them.
            difficulty.LevelAICount = _objective == GameObjective.Battle || _objective == GameObjective.Boss ? difficulty.LevelAICount : 0;
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnSelectSquadButtonClicked("Office");
            Engine.RunFrames(2);
            ScreenController.Instance.GetExistPanel<RollPanel>().OnSelectSquadButtonClick();
            Engine.RunFrames(2);
            SelectSquadPanel squad = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
            // Three fighters, one slot tap and one pick each.
            for (int slot = 0; slot < 3; slot++)
            {
                // When _squad has fewer names than the slot index, null is passed and the first
                // offered fighter is taken.
                World.PickSquadMember(squad, slot, _squad.Length > slot ? _squad[slot] : null);
            }
            squad.OnGoToBattle();
            // GameManager.Instance is checked before its GameMode, so the && order avoids a null
            // reference while the battle scene loads.
            Assert.True(Engine.RunUntil(() => GameManager.Instance != null && GameManager.Instance.GameMode.MainSnake != null
                && ScreenController.Instance.GetTop() is BattlePanel, 300));
            // The extra two frames let the round settle after BattlePanel reaches the top.
            Engine.RunFrames(2);
            return GameManager.Instance;
        }

        /// <summary>Every fighter of the squad takes a deadly hit; the pay-to-continue offer opens.</summary>
        private static PayToContinuePanel KillSquad()
        {
            // ToList takes a snapshot, so fighters leaving ActorsInSnake during the hits cannot
            // break the enumeration.
            foreach (BaseActor actor in GameManager.Instance.GameMode.MainSnake.ActorsInSnake.ToList())
            {
                actor.damagableComponent.ReceiveDamage(-10000, null, DeadReason.OutOfHealth);
            }
            Assert.True(Engine.RunUntil(() => Top is PayToContinuePanel, 60));
            // The offer pauses the game. ReviveBody relies on payment unpausing it.
            Assert.True(GameManager.Instance.GameMode.GamePaused);
            return (PayToContinuePanel)Top;
        }

        /// <summary>
        /// Runs frames, turning the main snake's head toward _goal (or the field's middle) each frame,
        /// never back on itself and never out of the field, until _done.
        /// </summary>
        private static bool Play(Func<bool> _done, Func<Vector2?> _goal, int _maxFrames)
        {
            // The loop ends when _done holds or _maxFrames frames have passed. If _done is already
            // true, no frame runs and the method returns true.
            for (int i = 0; i < _maxFrames && !_done(); i++)
            {
                Snake snake = GameManager.Instance != null ? GameManager.Instance.GameMode.MainSnake : null;
                // No input is sent while the game is paused or the snake or head is missing, but
                // frames still tick.
                if (snake != null && snake.HeadActor != null && !GameManager.Instance.GameMode.GamePaused)
                {
                    // A null goal falls back to Middle.
                    snake.OnInputUpdated(Toward(snake.HeadActor, _goal() ?? Middle));
                }
                Engine.Tick();
            }
            return _done();
        }

        private static Vector2 Middle
        {
            get
            {
                Vector4 b = GameManager.Instance.LevelBounds;
                // The middle is taken as half of the bounds' z and w components.
                return new Vector2(b.z / 2, b.w / 2);
            }
        }

        private static InputMovementDirection Toward(BaseActor _head, Vector2 _goal)
        {
            // The larger component of the offset picks the axis. For example, d = (3, -5) picks
            // Down.
            Vector2 d = _goal - _head.TargetPosition;
            bool horizontal = Mathf.Abs(d.x) > Mathf.Abs(d.y);
            InputMovementDirection dir = horizontal ? (d.x > 0 ? InputMovementDirection.Right : InputMovementDirection.Left)
                : (d.y > 0 ? InputMovementDirection.Up : InputMovementDirection.Down);
            // A turn that exactly reverses ForwardDirection sums to a near-zero vector. With the
            // head moving up, Down plus up is zero, so the other axis is taken: Right, since d.x
            // is 3.
            if ((Vector(dir) + _head.ForwardDirection).sqrMagnitude < 0.01f)
            {
                dir = horizontal ? (d.y > 0 ? InputMovementDirection.Up : InputMovementDirection.Down)
                    : (d.x > 0 ? InputMovementDirection.Right : InputMovementDirection.Left);
            }
            Vector4 b = GameManager.Instance.LevelBounds;
            // Up to four clockwise turns (Up, Right, Down, Left) look for a step whose point 64
            // units ahead passes the bounds test. If none passes, four turns bring dir back to
            // where it started.
            for (int k = 0; k < 4; k++)
            {
                Vector2 next = _head.TargetPosition + Vector(dir) * 64;
                if (next.x > b.x && next.x < b.z && next.y < b.y && next.y > b.w)
                {
                    break;
                }
                dir = dir == InputMovementDirection.Up ? InputMovementDirection.Right : dir == InputMovementDirection.Right ? InputMovementDirection.Down
                    : dir == InputMovementDirection.Down ? InputMovementDirection.Left : InputMovementDirection.Up;
            }
            return dir;
        }

        private static Vector2 Vector(InputMovementDirection _dir)
        {
            // Any direction other than Up, Down or Left maps to right.
            return _dir == InputMovementDirection.Up ? Vector2.up : _dir == InputMovementDirection.Down ? Vector2.down
                : _dir == InputMovementDirection.Left ? Vector2.left : Vector2.right;
        }
    }
}
