using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Templates;
using Scripts.Models.Settings.RewardModel;
using Scripts.Services.Jobs;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.ServerTime;
using Scripts.UI.Panels.Jobs;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The jobs board (JobsService as MainController starts it after login), on a profile whose
    /// main tutorial is done, over the bundled jobs settings.
    /// </summary>
    public class JobsTests
    {
        private static PlayerDataModel Data => Singleton<PlayerData>.Instance.DataModel;
        private static JobsKeeperModel Keeper => Data.Jobs;
        private static long Now => SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;

        [Fact]
        public void TheFreeSlotGetsTheFirstJobRunningAtOnceInAnyTimeZoneAndTheBoardShowsIt()
        {
            // Jobs are offered before the server time arrives: a device zone ahead of UTC must
            // not start them in the future.
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Dubai");
            TimeZoneInfo.ClearCachedData();
            try
            {
                World.Run(FirstJob);
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void EachMetaEventAdvancesOnlyTheJobOfItsObjective()
        {
            World.Run(MetaEvents);
        }

        [Fact]
        public void ClaimingAFinishedJobOnTheBoardPaysItsRewardAndCoolsTheSlot()
        {
            World.Run(Claim);
        }

        [Fact]
        public void UnlockingASlotDismissingAJobAndSkippingTheCooldownArePaidAndRefillTheSlots()
        {
            World.Run(SlotsAndDismiss);
        }

        [Fact]
        public void SkippingAJobIsPaidAndAWalletTooShortUnlocksNothing()
        {
            World.Run(SkipJob);
        }

        [Fact]
        public void TheProgressOfAJobInProgressIsResetOnTheNextStartAndOtherProgressKept()
        {
            string folder = World.NewDataFolder();
            World.Run(InProgressBeforeQuit, folder);
            World.Run(InProgressAfterRestart, folder);
        }

        private static void FirstJob()
        {
            Start();
            Assert.Equal(new[] { 0 }, Keeper.AvailableJobSlots.Select(_s => _s.Index));
            ActiveJobModel job = Assert.Single(Keeper.ActiveJobs);
            JobTemplateModel template = Template("JOB_DEFEAT");
            Assert.Equal((0, ObjectiveType.DefeatEnemiesOngoing, JobType.Regular), (job.SlotIndex, job.Objective, job.Type));
            Assert.InRange(job.ObjectiveValue, template.ObjectiveValue.Min, template.ObjectiveValue.Max);
            Assert.InRange(job.EndTime - job.StartTime, template.Timer.Min, template.Timer.Max - 1);
            Assert.True(job.IsActive(Now));
            RewardModel reward = Assert.Single(job.Rewards);
            Assert.Contains((reward.Type, reward.Subtype), new[] { ("Cash", "Coins"), ("Container", "CONTAINER_1") });

            JobsPanel board = OpenBoard();
            JobItemView[] rows = board.GetComponentsInChildren<JobItemView>();
            Assert.Contains(rows, _r => _r.ActiveJob == job);
            Assert.Contains(rows, _r => _r.JobSlot != null && _r.JobSlot.Index == 1 && _r.ActiveJob == null);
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

            Expect(() => Data.AddCash(new Cash(7, 0), AddRewardReason.Reward), cash, 7);
            Expect(() => Data.AddCash(new Cash(7, 0), AddRewardReason.InAppPurchase), null, 0);
            Expect(() => EventsSystem.ProccessEvent(new OpenParcelJobEvent { Count = 1, ID = "CONTAINER_1" }), parcels, 1);
            Expect(() => EventsSystem.ProccessEvent(new CollectCharacterJobEvent { Count = 1, Actor = actor }), collect, 1);
            Expect(() => EventsSystem.ProccessEvent(new UpgradeCharacterJobEvent { Count = 1, Actor = actor }), upgrade, 1);
            Expect(() => EventsSystem.ProccessEvent(new EsportStartJobEvent { ESportId = "ESport_1", Characters = squad }), start, 1);
            Expect(() => EventsSystem.ProccessEvent(new EsportCompleteJobEvent { ESportId = "ESport_1", RoundsWin = 4, Count = 1, Characters = squad }), null, 0);
            Expect(() => EventsSystem.ProccessEvent(new EsportCompleteJobEvent { ESportId = "ESport_1", RoundsWin = 5, Count = 1, Characters = squad }), win, 1);
            Assert.Equal(0, battleJob.Count);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void Claim()
        {
            Start();
            ActiveJobModel job = Keeper.ActiveJobs.Single();
            job.AddProgress(job.ObjectiveValue);
            RewardModel reward = job.Rewards.Single();
            int before = Amount(reward);
            JobsPanel board = OpenBoard();
            board.GetComponentsInChildren<JobInformationView>().Single(_v => _v.ContextData == job).OnClickClaim();
            Engine.RunFrames(120);

            Assert.Equal(before + reward.Value, Amount(reward));
            Assert.Empty(Keeper.ActiveJobs);
            Assert.Equal(1, Keeper.GetCompleteCount("JOB_DEFEAT"));
            Assert.InRange(Keeper.GetSlotByIndex(0).EndCoolDownTime - Now, 55, 60);
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void SlotsAndDismiss()
        {
            Start();
            JobsService.Instance.UnlockSlot(Settings().GetSlotByIndex(1));
            Assert.Equal(0, Data.PlayerDataModelCommon.Cash.Gems);
            Assert.Equal("JOB_PARCELS", Keeper.GetActiveJobInSlot(1).TemplateId);

            JobsService.Instance.Dismiss(Keeper.GetActiveJobInSlot(0));
            Assert.Null(Keeper.GetActiveJobInSlot(0));
            Assert.True(Keeper.GetSlotByIndex(0).WaitingCoolDown(Now));

            int coins = Data.PlayerDataModelCommon.Cash.Coins;
            JobsService.Instance.SkipWaiting(Settings().GetSlotByIndex(0));
            Assert.Equal(coins - 1, Data.PlayerDataModelCommon.Cash.Coins);
            // With the first jobs placed, a regular job from the templates fills the slot, and a
            // hot job is queued.
            ActiveJobModel regular = Keeper.GetActiveJobInSlot(0);
            Assert.Equal((JobType.Regular, true), (regular.Type, regular.IsActive(Now)));
            Assert.NotEqual(ObjectiveType.OpenParcels, regular.Objective);
            Assert.True(Keeper.IsFirstJobsCompleted);
            Assert.Single(Keeper.GetHotJobs());
            Assert.Empty(Engine.LoggedErrors);
        }

        private static void SkipJob()
        {
            Start();
            JobsService.Instance.SkipJob(Keeper.GetActiveJobInSlot(0));
            Assert.IsType<ConfirmPopupPanel>(ScreenController.Instance.GetTop()).OnOk();
            Assert.Equal(9, Data.PlayerDataModelCommon.Cash.Gems);
            Assert.Equal("JOB_PARCELS", Keeper.GetActiveJobInSlot(0).TemplateId);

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
            Singleton<PlayerData>.Instance.SaveAll();
            JobsService.Instance.SetInProgressJobs(new List<ActiveJobModel> { Keeper.GetActiveJobInSlot(0) }, true);
        }

        private static void InProgressAfterRestart()
        {
            Start();
            Assert.Equal(("JOB_DEFEAT", 0), (Keeper.GetActiveJobInSlot(0).TemplateId, Keeper.GetActiveJobInSlot(0).Count));
            Assert.Equal(("JOB_PARCELS", 1), (Keeper.GetActiveJobInSlot(1).TemplateId, Keeper.GetActiveJobInSlot(1).Count));
            Assert.False(PlayerPrefs.HasKey("@@inProgressJobs"));
        }

        /// <summary>
        /// Starts the program on a profile past the main tutorial and waits for the server time.
        /// </summary>
        private static void Start()
        {
            PlayerPrefs.SetInt("@@tutorial", 6);
            World.StartToMap();
            Assert.True(Engine.RunUntil(() => SingletonMonoBehaviour<ServerTimeService>.Instance.IsInitialized, 300));
        }

        private static JobsPanel OpenBoard()
        {
            ScreenController.Instance.GetExistPanel<CityMapPanel>().OnJobsButtonClicked();
            Engine.RunFrames(5);
            return Assert.IsType<JobsPanel>(ScreenController.Instance.GetTop());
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
        private static ActiveJobModel AddJob(ObjectiveType _objective)
        {
            ActiveJobModel job = new ActiveJobModel { TemplateId = _objective.ToString(), Type = JobType.Hot, Objective = _objective, ObjectiveValue = 100, StartTime = Now - 1, EndTime = Now + 3600 };
            Keeper.AddActiveJob(job);
            return job;
        }

        /// <summary>
        /// Raises the event and checks that only _job (if any) gained _delta.
        /// </summary>
        private static void Expect(Action _raise, ActiveJobModel _job, int _delta)
        {
            Dictionary<ActiveJobModel, int> before = Keeper.ActiveJobs.ToDictionary(_j => _j, _j => _j.Count);
            _raise();
            foreach (KeyValuePair<ActiveJobModel, int> pair in before)
            {
                Assert.Equal(pair.Value + (pair.Key == _job ? _delta : 0), pair.Key.Count);
            }
        }

        /// <summary>
        /// What the profile holds of the reward's kind.
        /// </summary>
        private static int Amount(RewardModel _reward)
        {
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
