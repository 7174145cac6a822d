/*
 * Acts as the single entry point for the jobs feature. It forwards player actions to four
 * providers (jobs, slots, reward and objective), and after most state changes it rebuilds slots
 * and jobs and saves player data. Initialize runs only once: it initializes objectives, runs one
 * setup pass, subscribes that setup to server-time, tutorial-step and level-up events, and then
 * requests server time. The setup pass does nothing until the main tutorial is completed and the
 * Jobs location restriction passes. After that, it checks slots before filling them with jobs.
 */
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.Jobs.Providers;
using Scripts.Services.Jobs.Providers.Objective;
using Scripts.Services.LevelRestrictions;
using Scripts.Services.PopUp;
using Scripts.Services.ServerTime;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Services.Jobs
{
	public class JobsService : Singleton<JobsService>
	{
		private readonly JobsProvider jobs = new JobsProvider ();
		private readonly SlotsProvider slots = new SlotsProvider ();
		private readonly RewardProvider reward = new RewardProvider ();
		private readonly ObjectiveProvider objective = new ObjectiveProvider ();

		private bool isInitialized;

		public JobsService ()
		{
		}

		public void Initialize ()
		{
			// Repeated calls return here, so the three event subscriptions below are never added
			// twice. A second subscription would run the setup and save twice for each event.
			if (isInitialized) {
				return;
			}

			isInitialized = true;
			objective.Initialize ();

			SetupSlotsAndJobs ();
			SingletonMonoBehaviour<ServerTimeService>.Instance.ServerTimeReceivedEvent += SetupSlotsAndJobs;
			TutorialManager.TutorialStepCompleteEvent += SetupSlotsAndJobs;
			Singleton<global::PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.LevelUpEvent += SetupSlotsAndJobs;
			// Subscribing before this request means that a ServerTimeReceivedEvent raised in
			// response to it reaches the setup.
			SingletonMonoBehaviour<ServerTimeService>.Instance.GetServerTime ();
		}

		public void ClaimReward (ActiveJobModel activeJob)
		{
			// A claim is ignored until server time is initialized, unless the job tutorial is
			// running.
			if (!SingletonMonoBehaviour<ServerTimeService>.Instance.IsInitialized && !TutorialManager.IsJobTutorial) {
				return;
			}

			reward.ClaimReward (activeJob);
			// Only refills the freed slots with no objectives excluded. The slot check of
			// InternalSetupSlotsAndJobs is not run here.
			jobs.TryAddJobs (null);
			Singleton<global::PlayerData>.Instance.SaveAll ();
		}

		public void UnlockSlot (JobSlotModel slot)
		{
			// The callback rebuilds slots and jobs and saves whenever the slots provider invokes
			// it. WatchAd and SkipWaiting below follow the same pattern.
			slots.UnlockSlot (slot, delegate {
				InternalSetupSlotsAndJobs ();
				Singleton<global::PlayerData>.Instance.SaveAll ();
			});
		}

		public void SkipWaiting (JobSlotModel slot)
		{
			slots.SkipWaiting (slot, delegate {
				InternalSetupSlotsAndJobs ();
				Singleton<global::PlayerData>.Instance.SaveAll ();
			});
		}

		public void WatchAd (JobSlotModel slot)
		{
			slots.WatchAd (slot, delegate {
				InternalSetupSlotsAndJobs ();
				Singleton<global::PlayerData>.Instance.SaveAll ();
			});
		}

		public void SetupSlotsAndJobs ()
		{
			InternalSetupSlotsAndJobs ();
			Singleton<global::PlayerData>.Instance.SaveAll ();
		}

		public void Dismiss (ActiveJobModel activeJob)
		{
			jobs.RemoveJob (activeJob);
			InternalSetupSlotsAndJobs ();
			Singleton<global::PlayerData>.Instance.SaveAll ();
		}

		/// <summary>
		/// No save here, because the provider saves after the paid skip is confirmed.
		/// </summary>
		public void SkipJob (ActiveJobModel activeJob)
		{
			jobs.SkipJob (activeJob);
		}

		public void SetInProgressJobs (List<ActiveJobModel> activeJobs, bool inProgress)
		{
			objective.SetInProgressJobs (activeJobs, inProgress);
		}

		public void ResetInProgressJob ()
		{
			objective.ResetInProgressJob ();
		}

		public void RemoveExpiredJobs ()
		{
			jobs.RemoveExpiredJobs ();

			InternalSetupSlotsAndJobs ();
			Singleton<global::PlayerData>.Instance.SaveAll ();
		}

		/// <summary>
		/// JobsProvider calls this back when a non-hot job is removed.
		/// </summary>
		public void SetSlotCooldown (int index)
		{
			slots.SetSlotCooldown (index);
		}

		/// <summary>
		/// Does not save: every public caller saves right after it.
		/// </summary>
		private void InternalSetupSlotsAndJobs ()
		{
			if (!TutorialManager.IsMainTutorialCompleted ()) {
				Debug.LogWarning ("SlotsAndJobs are not setuped");
				return;
			}

			if (!BaseRestriction.PassRestriction (RestrictionType.Location, BuildingID.Jobs)) {
				return;
			}

			// Slots are checked before jobs are added, so slots that have just opened are filled
			// in the same pass.
			slots.CheckAvailableSlots ();
			jobs.TryAddJobs (null);
		}
	}
}
