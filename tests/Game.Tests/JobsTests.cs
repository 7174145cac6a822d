/*
 * Drives the jobs board through whole program starts. Each test runs ReachLevel2 on a data folder
 * and then runs its body as a later start on the same folder, so the saved profile carries over
 * between starts. A body calls Start, which waits for the server time, and then acts through
 * JobsService, raised objective events, battles and the board panels, asserting on the Keeper
 * model. Expect snapshots every active job's Count around one action and checks that only the
 * named jobs moved, and by the delta the action returns. AddJob adds extra hot jobs outside the
 * slots, so each objective's counting can be checked on its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Templates;
using Scripts.Models.Settings.RewardModel;
using Scripts.Services.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.Jobs.Providers.Objective.Events.Abstract;
using Scripts.Services.ServerTime;
using Scripts.UI.Components;
using Scripts.UI.Panels.Jobs;
using Scripts.UI.Panels.LevelUp;
using Scripts.UI.Rewards;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Host.Scenes;

namespace Game.Tests
{
    /// <summary>
    /// The jobs board (JobsService as MainController starts it after login), on a profile whose
    /// main tutorial is done, over the bundled jobs settings.
    /// </summary>
    public class JobsTests
    {
        /// <summary>
        /// These expression-bodied properties read the singletons on every access, so they always
        /// reflect the start that World.Run is currently executing, never one from an earlier run.
        /// </summary>
        private static PlayerDataModel Data => Singleton<PlayerData>.Instance.DataModel;
        private static JobsKeeperModel Keeper => Data.Jobs;
        /// <summary>
        /// The asserts and AddJob compare Now directly with job StartTime, EndTime and slot
        /// cooldown ends, so all of these share its units.
        /// </summary>
        private static long Now => SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;

        [Fact]
        public void TheFreeSlotGetsTheFirstJobRunningAtOnceInAnyTimeZoneAndTheBoardShowsAndClearsIt()
        {
            // Jobs are offered before the server time arrives: a device zone ahead of UTC must
            // not start them in the future.
            string folder = World.NewDataFolder();
            World.Run(ReachLevel2, folder);
            // The second start reuses the folder, so it begins at the level 2 saved by the first
            // start, with the device zone switched.
            World.RunInZone("Asia/Dubai", FirstJob, folder);
        }

        [Fact]
        public void EachMetaEventAdvancesOnlyTheJobOfItsObjective()
        {
            RunAtLevel2(MetaEvents);
        }

        [Fact]
        public void EachBattleEventAdvancesOnlyTheJobsOfItsObjectiveAndBattle()
        {
            RunAtLevel2(BattleEvents);
        }

        [Fact]
        public void ADefeatResetsTheWinStreakAndTheCashOfThatGameOnly()
        {
            RunAtLevel2(Defeat);
        }

        [Fact]
        public void ClaimingAFinishedJobOnTheBoardPaysItsRewardAndCoolsTheSlot()
        {
            RunAtLevel2(Claim);
            // Each call gets its own fresh folder from RunAtLevel2, so ClaimTwoAtOnce does not see
            // the claim made by Claim.
            RunAtLevel2(ClaimTwoAtOnce);
        }

        [Fact]
        public void PaidUnlockDismissAndCooldownSkipRefillTheSlotsAndASkippedJobComesBackWithAnotherObjective()
        {
            RunAtLevel2(SlotsAndDismiss);
        }

        [Fact]
        public void SkippingAJobIsPaidAndAWalletTooShortUnlocksNothing()
        {
            RunAtLevel2(SkipJob);
        }

        [Fact]
        public void TheProgressOfAJobInProgressIsResetOnTheNextStartAndOtherProgressKept()
        {
            // The three starts share this folder: ReachLevel2, then InProgressBeforeQuit, then
            // InProgressAfterRestart, which sees what the second start saved.
            string folder = World.NewDataFolder();
            RunAtLevel2(InProgressBeforeQuit, folder);
            World.Run(InProgressAfterRestart, folder);
        }

        private static void FirstJob()
        {
            Start();
            // Only slot 0 is open; row 464 shows slot 1 on the board with no job.
            Assert.Equal(new[] { 0 }, Keeper.AvailableJobSlots.Select(_s => _s.Index));
            ActiveJobModel job = Assert.Single(Keeper.ActiveJobs);
            JobTemplateModel template = Template("JOB_FIRST_DEFEAT");
            Assert.Equal((0, ObjectiveType.DefeatEnemiesOngoing, JobType.Regular), (job.SlotIndex, job.Objective, job.Type));
            Assert.InRange(job.ObjectiveValue, template.ObjectiveValue.Min, template.ObjectiveValue.Max);
            // The upper bound is Max - 1, so a duration equal to template.Timer.Max fails this
            // check.
            Assert.InRange(job.EndTime - job.StartTime, template.Timer.Min, template.Timer.Max - 1);
            // This is the time-zone check: a start time pushed into the future by the device
            // offset makes IsActive false.
            Assert.True(job.IsActive(Now));
            RewardModel reward = Assert.Single(job.Rewards);
            // The first job's single reward is either coins or one CONTAINER_1 parcel.
            Assert.Contains((reward.Type, reward.Subtype), new[] { ("Cash", "Coins"), ("Container", "CONTAINER_1") });

            JobsPanel board = OpenBoard();
            JobItemView[] rows = board.GetComponentsInChildren<JobItemView>();
            Assert.Contains(rows, _r => _r.ActiveJob == job);
            Assert.Contains(rows, _r => _r.JobSlot != null && _r.JobSlot.Index == 1 && _r.ActiveJob == null);
            // Closing the board drops a job whose time ran out and cools its slot.
            job.EndTime = Now - 1;
            board.OnCloseButton();
            // The close takes effect over frames, so the asserts wait five.
            Engine.RunFrames(5);
            Assert.Empty(Keeper.ActiveJobs);
            Assert.True(Keeper.GetSlotByIndex(0).WaitingCoolDown(Now));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void MetaEvents()
        {
            Start();
            ActiveJobModel battleJob = Assert.Single(Keeper.ActiveJobs);
            ActiveJobModel cash = AddJob(ObjectiveType.EarnCashOngoing);
            ActiveJobModel parcels = AddJob(ObjectiveType.OpenParcels);
            ActiveJobModel collect = AddJob(ObjectiveType.CollectCharacters);
            ActiveJobModel upgrade = AddJob(ObjectiveType.UpgradeCharacters);
            ActiveJobModel start = AddJob(ObjectiveType.eSportsParticipation);
            ActiveJobModel win = AddJob(ObjectiveType.eSportsVictories);
            List<CharacterModel> squad = Data.Characters.Characters.Take(4).ToList();
            ActorModel actor = squad[0].SettingsActorModel;

            Expect(() => EarnCoins(AddRewardReason.Reward), cash);
            // With no jobs listed, Expect requires every count to stay unchanged, so coins from an
            // in-app purchase must not count towards the cash job.
            Expect(() => EarnCoins(AddRewardReason.InAppPurchase));
            Expect(() => Raise(new OpenParcelJobEvent { Count = 1, ID = "CONTAINER_1" }), parcels);
            Expect(() => Raise(new CollectCharacterJobEvent { Count = 1, Actor = actor }), collect);
            Expect(() => Raise(new UpgradeCharacterJobEvent { Count = 1, Actor = actor }), upgrade);
            // Raise returns the event's own Count, and that value becomes the expected delta for
            // the start job.
            Expect(() => Raise(new EsportStartJobEvent { ESportId = "ESport_1", Characters = squad }), start);
            // A completion with 4 rounds won advances nothing, while the same event with 5 rounds
            // advances only the victories job (494).
            Expect(() => Raise(new EsportCompleteJobEvent { ESportId = "ESport_1", RoundsWin = 4, Count = 1, Characters = squad }));
            Expect(() => Raise(new EsportCompleteJobEvent { ESportId = "ESport_1", RoundsWin = 5, Count = 1, Characters = squad }), win);
            Assert.Equal(0, battleJob.Count);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void BattleEvents()
        {
            Start();
            // Slot 0 holds the first job, DefeatEnemiesOngoing.
            ActiveJobModel defeat = Keeper.GetActiveJobInSlot(0);
            ActiveJobModel elsewhere = AddJob(ObjectiveType.DefeatEnemiesOngoing);
            // This job requires stage "Mall", so kills in "Office" must leave it unchanged. Expect
            // checks that, because it is not listed at 518.
            elsewhere.Requirements.Battle.Stage = "Mall";
            // defeatOne and cashOne start at 3 so that the reset to 0 at battle start (515) is
            // visible.
            ActiveJobModel defeatOne = AddJob(ObjectiveType.DefeatEnemiesSingleGame, 3);
            ActiveJobModel boss = AddJob(ObjectiveType.DefeatBoss);
            ActiveJobModel cash = AddJob(ObjectiveType.EarnCashOngoing);
            ActiveJobModel cashInGame = AddJob(ObjectiveType.EarnCashInGameOngoing);
            ActiveJobModel cashOne = AddJob(ObjectiveType.EarnCashSingleGame, 3);
            ActiveJobModel victories = AddJob(ObjectiveType.AchieveVictories);
            // The streak starts at 2, so a win must bring it to 3 (522).
            ActiveJobModel streak = AddJob(ObjectiveType.WinStreak, 2);

            GoToBattle("Office");
            // The start clears the counts of one game and marks them in progress.
            Assert.Equal((0, 0), (defeatOne.Count, cashOne.Count));
            // The "@@inProgressJobs" key exists while a game runs and is gone after FinishGame
            // (523).
            Assert.True(PlayerPrefs.HasKey("@@inProgressJobs"));
            // The first actor whose owner is not the main snake is taken as the enemy.
            BaseActor enemy = GameManager.Instance.GameMode.ActorsHolder.GetComponentsInChildren<BaseActor>().First(_a => _a.Owner != null && !_a.Owner.IsMainSnake);
            // The lambda returns 1, the expected gain from one kill, for both defeat jobs.
            Expect(() => { enemy.DestroyThis(DeadReason.OutOfHealth); return 1; }, defeat, defeatOne);
            // AddCoins returns the amount added, which all three cash jobs must gain, including
            // the single-game one.
            Expect(() => GameManager.Instance.AddCoins(5), cash, cashInGame, cashOne);
            // The boss event carries the level of the boss on the field, so the boss job's
            // requirement is met.
            Expect(() => Raise(new DefeatBossJobEvent { ID = GameManager.Instance.RoundStats.BossLevelOnField, Reason = DeadReason.OutOfHealth }), boss);
            GameManager.Instance.FinishGame(true);
            Assert.Equal((1, 3), (victories.Count, streak.Count));
            Assert.False(PlayerPrefs.HasKey("@@inProgressJobs"));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void Defeat()
        {
            Start();
            ActiveJobModel victories = AddJob(ObjectiveType.AchieveVictories);
            ActiveJobModel streak = AddJob(ObjectiveType.WinStreak, 2);
            ActiveJobModel cashOne = AddJob(ObjectiveType.EarnCashSingleGame);
            ActiveJobModel cash = AddJob(ObjectiveType.EarnCashOngoing);
            GoToBattle("Office");
            int coins = GameManager.Instance.AddCoins(5);
            GameManager.Instance.FinishGame(false);
            // After a loss, victories stays 0, the streak drops from 2 to 0 and the single-game
            // cash is cleared. The ongoing cash job keeps the coins earned in the lost game.
            Assert.Equal((0, 0, 0, coins), (victories.Count, streak.Count, cashOne.Count, cash.Count));
        }

        private static void Claim()
        {
            Start();
            ActiveJobModel job = Keeper.ActiveJobs.Single();
            // Adding the full ObjectiveValue finishes the job, so it can be claimed.
            job.AddProgress(job.ObjectiveValue);
            RewardModel reward = job.Rewards.Single();
            // The holding is taken before the claim so the gain can be checked at 556.
            int before = Amount(reward);
            // The job pays 150 XP too: they fly to the bar, which crosses level 3 (250 XP) and
            // opens the level-up panel.
            job.Rewards.Add(new RewardModel { Type = "XP", Value = 150 });
            JobsPanel board = OpenBoard();
            board.GetComponentsInChildren<JobInformationView>().Single(_v => _v.ContextData == job).OnClickClaim();
            // RunUntil returns false if the level-up panel has not appeared within its limit of
            // 600.
            Assert.True(Engine.RunUntil(() => ScreenController.Instance.HasPanel<LevelUpPanel>(), 600));

            Assert.Equal("3", Get<TextMeshProUGUI>(PlayerRewardsPanel.PlayerExperience, "levelText").text);
            // Level 3 adds its reward, one CONTAINER_1 parcel.
            Assert.Equal(before + reward.Value + (reward.Subtype == "CONTAINER_1" ? 1 : 0), Amount(reward));
            Assert.Empty(Keeper.ActiveJobs);
            Assert.Equal(1, Keeper.GetCompleteCount("JOB_FIRST_DEFEAT"));
            // The cooldown is accepted from 55 to 60 units ahead, which leaves room for time that
            // passes during the claim.
            Assert.InRange(Keeper.GetSlotByIndex(0).EndCoolDownTime - Now, 55, 60);
            Assert.Empty(Engine.LoggedErrors);
        }

        /// <summary>Two finished jobs claimed in one frame both leave the board.</summary>
        private static void ClaimTwoAtOnce()
        {
            Start();
            // Unlocking slot 1 places a second job, so two jobs can be finished and claimed.
            JobsService.Instance.UnlockSlot(Settings().GetSlotByIndex(1));
            ActiveJobModel[] jobs = { Keeper.GetActiveJobInSlot(0), Keeper.GetActiveJobInSlot(1) };
            foreach (ActiveJobModel job in jobs)
            {
                job.AddProgress(job.ObjectiveValue);
            }
            JobsPanel board = OpenBoard();
            JobInformationView[] views = board.GetComponentsInChildren<JobInformationView>();
            foreach (ActiveJobModel job in jobs)
            {
                views.Single(_v => _v.ContextData == job).OnClickClaim();
            }
            Engine.RunFrames(600);
            // No row may still show either claimed job or still be waiting on an animation after
            // the 600 frames.
            Assert.DoesNotContain(board.GetComponentsInChildren<JobItemView>(), _row => jobs.Contains(_row.ActiveJob) || _row.IsWaitAnimation);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void SlotsAndDismiss()
        {
            Start();
            JobsService.Instance.UnlockSlot(Settings().GetSlotByIndex(1));
            // After the unlock of slot 1, the wallet holds no gems.
            Assert.Equal(0, Data.PlayerDataModelCommon.Cash.Gems);
            Assert.Equal("JOB_FIRST_PARCELS", Keeper.GetActiveJobInSlot(1).TemplateId);

            // Dismissing empties slot 0 and puts it on cooldown.
            JobsService.Instance.Dismiss(Keeper.GetActiveJobInSlot(0));
            Assert.Null(Keeper.GetActiveJobInSlot(0));
            Assert.True(Keeper.GetSlotByIndex(0).WaitingCoolDown(Now));

            int coins = Data.PlayerDataModelCommon.Cash.Coins;
            JobsService.Instance.SkipWaiting(Settings().GetSlotByIndex(0));
            // Skipping this cooldown costs exactly one coin.
            Assert.Equal(coins - 1, Data.PlayerDataModelCommon.Cash.Coins);
            // With the first jobs placed, a regular job from the templates fills the slot, and a
            // hot job is queued.
            ActiveJobModel regular = Keeper.GetActiveJobInSlot(0);
            Assert.Equal((JobType.Regular, true), (regular.Type, regular.IsActive(Now)));
            Assert.NotEqual(ObjectiveType.OpenParcels, regular.Objective);
            Assert.True(Keeper.IsFirstJobsCompleted);
            Assert.Single(Keeper.GetHotJobs());

            // A skipped regular job is not counted as done and its objective does not come back;
            // two skips skip each of the slot's two other objectives once.
            Data.AddCash(new Cash(0, 5), AddRewardReason.Reward);
            for (int i = 0; i < 2; i++)
            {
                ActiveJobModel skipped = Keeper.GetActiveJobInSlot(0);
                JobsService.Instance.SkipJob(skipped);
                // SkipJob only opens a confirm popup; OnOk on that popup carries out the skip.
                Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnOk();
                Assert.Equal(0, Keeper.GetCompleteCount(skipped.TemplateId));
                // The new job's objective must differ from the skipped one and from OpenParcels.
                Assert.DoesNotContain(Keeper.GetActiveJobInSlot(0).Objective, new[] { skipped.Objective, ObjectiveType.OpenParcels });
            }

            // The paid slot asks for a video once its job is gone, and the video frees it.
            JobsService.Instance.Dismiss(Keeper.GetActiveJobInSlot(1));
            // Once slot 1's job is dismissed, the paid slot needs a video before it is filled
            // again.
            Assert.True(Keeper.GetSlotByIndex(1).NeedWatchAd());
            SlotInformationView slot = OpenBoard().GetComponentsInChildren<SlotInformationView>().Single(_v => _v.ContextData.Index == 1);
            Assert.Equal(LocalizationProvider.GetString(StringKey.JOBS_SLOT_WATCH_AD_INFO), Get<TextMeshProUGUI>(slot, "informationText").text);
            // The button's onClick is invoked directly, and three frames let the slot refill.
            Get<LocalizedButton>(slot, "watchAdButton").GetComponent<Button>().onClick.Invoke();
            Engine.RunFrames(3);
            Assert.False(Keeper.GetSlotByIndex(1).NeedWatchAd());
            Assert.NotNull(Keeper.GetActiveJobInSlot(1));
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void SkipJob()
        {
            Start();
            JobsService.Instance.SkipJob(Keeper.GetActiveJobInSlot(0));
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnOk();
            Assert.Equal(9, Data.PlayerDataModelCommon.Cash.Gems);
            // A skipped first job counts as done, so the next first job takes its slot.
            Assert.Equal(1, Keeper.GetCompleteCount("JOB_FIRST_DEFEAT"));
            Assert.Equal("JOB_FIRST_PARCELS", Keeper.GetActiveJobInSlot(0).TemplateId);

            // The unlock only shows a confirm popup. The slot stays locked and the 9 gems stay
            // untouched, as the wallet is too short.
            JobsService.Instance.UnlockSlot(Settings().GetSlotByIndex(1));
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop());
            Assert.Null(Keeper.GetSlotByIndex(1));
            Assert.Equal(9, Data.PlayerDataModelCommon.Cash.Gems);
        }

        private static void InProgressBeforeQuit()
        {
            Start();
            JobsService.Instance.UnlockSlot(Settings().GetSlotByIndex(1));
            Keeper.GetActiveJobInSlot(0).AddProgress(3);
            Keeper.GetActiveJobInSlot(1).AddProgress(1);
            // The save happens before the job is marked in progress, so the mark exists only under
            // the "@@inProgressJobs" key. The start then ends without finishing a game.
            Singleton<PlayerData>.Instance.SaveAll();
            JobsService.Instance.SetInProgressJobs(new List<ActiveJobModel> { Keeper.GetActiveJobInSlot(0) }, true);
        }

        private static void InProgressAfterRestart()
        {
            Start();
            // After the restart, slot 0's job, which was marked in progress, has its 3 progress
            // reset to 0. Slot 1 keeps its 1, and the key is cleared.
            Assert.Equal(("JOB_FIRST_DEFEAT", 0), (Keeper.GetActiveJobInSlot(0).TemplateId, Keeper.GetActiveJobInSlot(0).Count));
            Assert.Equal(("JOB_FIRST_PARCELS", 1), (Keeper.GetActiveJobInSlot(1).TemplateId, Keeper.GetActiveJobInSlot(1).Count));
            Assert.False(PlayerPrefs.HasKey("@@inProgressJobs"));
        }

        /// <summary>
        /// Runs _body on a profile that reached level 2, which opens the jobs building, at an
        /// earlier start.
        /// </summary>
        private static void RunAtLevel2(Action _body, string _folder = null)
        {
            // A fresh folder is used unless the caller shares one, as
            // TheProgressOfAJobInProgressIsResetOnTheNextStartAndOtherProgressKept does.
            string folder = _folder ?? World.NewDataFolder();
            World.Run(ReachLevel2, folder);
            World.Run(_body, folder);
        }

        /// <summary>
        /// A first start that wins the XP of level 2 while the main tutorial still runs, so no
        /// job is offered yet.
        /// </summary>
        private static void ReachLevel2()
        {
            World.StartToMap();
            Data.AddXp(100, AddRewardReason.EndBattle);
            Assert.Empty(Keeper.ActiveJobs);
            // The save lets the later start on this folder begin at level 2.
            Singleton<PlayerData>.Instance.SaveAll();
        }

        /// <summary>
        /// Starts the program on a profile past the main tutorial and waits for the server time.
        /// </summary>
        private static void Start()
        {
            World.StartPastTutorial(false);
            // The body waits up to the limit of 300 for ServerTimeService to be initialized and
            // fails if it is not.
            Assert.True(Engine.RunUntil(() => SingletonMonoBehaviour<ServerTimeService>.Instance.IsInitialized, 300));
        }

        private static JobsPanel OpenBoard()
        {
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnJobsButtonClicked();
            Engine.RunFrames(5);
            // The board must be the top panel after five frames, or IsType fails.
            return Assert.IsType<JobsPanel>(ScreenController.Instance.GetTop());
        }

        /// <summary>
        /// From the map: the level's roll, the first four characters as the squad, to battle.
        /// </summary>
        private static void GoToBattle(string _level)
        {
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnSelectSquadButtonClicked(_level);
            Engine.RunFrames(3);
            ScreenController.Instance.GetExistPanel<RollPanel>().OnSelectSquadButtonClick();
            Engine.RunFrames(3);
            SelectSquadPanel squad = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
            // The squad is the same first four characters that MetaEvents passes in its esport
            // events.
            squad.SetModels(Data.Characters.Characters.Take(4).ToList(), string.Empty);
            squad.OnGoToBattle();
            // The wait ends once a GameManager exists and its game mode has a main snake.
            Assert.True(Engine.RunUntil(() => GameManager.Instance != null && GameManager.Instance.GameMode.MainSnake != null, 300));
        }

        private static Scripts.Models.Settings.Jobs.JobsModel Settings()
        {
            return Singleton<SettingsProvider>.Instance.Jobs;
        }

        private static JobTemplateModel Template(string _id)
        {
            return Singleton<SettingsProvider>.Instance.JobsTemplatesCollection.GetTemplateById(_id);
        }

        /// <summary>
        /// A running job of the objective outside the slots, with no requirements.
        /// </summary>
        private static ActiveJobModel AddJob(ObjectiveType _objective, int _count = 0)
        {
            // The template id is the objective's name. ObjectiveValue 100 keeps the small test
            // counts from finishing the job, and StartTime Now - 1 makes the job active right away
            // for one hour.
            ActiveJobModel job = new ActiveJobModel { TemplateId = _objective.ToString(), Type = JobType.Hot, Objective = _objective, ObjectiveValue = 100, Count = _count, StartTime = Now - 1, EndTime = Now + 3600 };
            Keeper.AddActiveJob(job);
            return job;
        }

        /// <summary>
        /// Runs _raise and checks that exactly _jobs gained the count it returns.
        /// </summary>
        private static void Expect(Func<int> _raise, params ActiveJobModel[] _jobs)
        {
            // The snapshot is keyed by job reference, so jobs added during _raise are not checked.
            Dictionary<ActiveJobModel, int> before = Keeper.ActiveJobs.ToDictionary(_j => _j, _j => _j.Count);
            int delta = _raise();
            foreach (KeyValuePair<ActiveJobModel, int> pair in before)
            {
                // Worked example: a job at Count 2 with a delta of 1 must read 3 if it is listed
                // in _jobs, and 2 otherwise.
                Assert.Equal(pair.Value + (_jobs.Contains(pair.Key) ? delta : 0), pair.Key.Count);
            }
        }

        private static int Raise(BaseObjectiveJobEvent _event)
        {
            EventsSystem.ProccessEvent(_event);
            return _event.Count;
        }

        private static int EarnCoins(AddRewardReason _reason)
        {
            // Seven coins are added and no gems; the returned 7 is the delta the cash job must
            // gain.
            Data.AddCash(new Cash(7, 0), _reason);
            return 7;
        }

        /// <summary>
        /// What the profile holds of the reward's kind.
        /// </summary>
        private static int Amount(RewardModel _reward)
        {
            // An XP reward built with no Subtype gives "XP" here, because concatenating null adds
            // nothing. Any other kind is counted as parcels whose ContainerName equals the
            // Subtype.
            switch (_reward.Type + _reward.Subtype)
            {
                case "CashCoins": return Data.PlayerDataModelCommon.Cash.Coins;
                case "CashGems": return Data.PlayerDataModelCommon.Cash.Gems;
                case "XP": return Data.PlayerDataModelCommon.PlayerExperience.Experience;
                default: return Data.Parcels.Parcels.Where(_p => _p.ContainerName == _reward.Subtype).Sum(_p => _p.count);
            }
        }
    }
}
