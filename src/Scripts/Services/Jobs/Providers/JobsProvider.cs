/*
 * Creates, replaces and removes the player's active jobs, which are held in PlayerData's
 * JobsKeeperModel, using settings from SettingsProvider. TryAddJobs fills each available slot with
 * a job built from a randomly chosen preset (template, type and difficulty) and tops hot jobs up
 * to a configured limit. Until IsFirstJobsCompleted is set, the configured first jobs are placed
 * in slots before regular jobs. CreateActiveJob turns a preset into rewards, an objective target
 * and start and end times taken from server time. Removing a non-hot job, whether dismissed or
 * expired, puts its slot on cooldown through JobsService.
 */
using Scripts.PlayerData.Jobs;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Player;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Loot;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Models.Settings.Jobs.Templates;
using Scripts.Models.Settings.RewardModel;
using Scripts.Services.Jobs.Models;
using Scripts.Services.PopUp;
using Scripts.Services.ServerTime;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Services.Jobs.Providers
{
	public class JobsProvider
	{
		/// <summary>
		/// Maps a template's ObjectiveType string to the enum. Lookups are case-sensitive, and
		/// unknown strings become Undefinned in GetObjectiveType.
		/// </summary>
		private readonly Dictionary<string, ObjectiveType> objectiveMap = new Dictionary<string, ObjectiveType>
		{
			{ "CollectCharacters", ObjectiveType.CollectCharacters },
			{ "DefeatBoss", ObjectiveType.DefeatBoss },
			{ "DefeatEnemiesOngoing", ObjectiveType.DefeatEnemiesOngoing },
			{ "DefeatEnemiesSingleGame", ObjectiveType.DefeatEnemiesSingleGame },
			{ "EarnCashOngoing", ObjectiveType.EarnCashOngoing },
			{ "EarnCashSingleGame", ObjectiveType.EarnCashSingleGame },
			{ "eSportsParticipation", ObjectiveType.eSportsParticipation },
			{ "eSportsVictories", ObjectiveType.eSportsVictories },
			{ "OpenParcels", ObjectiveType.OpenParcels },
			{ "UpgradeCharacters", ObjectiveType.UpgradeCharacters },
			{ "AchieveVictories", ObjectiveType.AchieveVictories },
			{ "WinStreak", ObjectiveType.WinStreak },
			{ "EarnCashInGameOngoing", ObjectiveType.EarnCashInGameOngoing }
		};

		/// <summary>
		/// Hot jobs are created without a SlotIndex, so only the other job types start a slot
		/// cooldown.
		/// </summary>
		public void RemoveJob (ActiveJobModel activeJob)
		{
			if (activeJob.Type != JobType.Hot) {
				Singleton<JobsService>.Instance.SetSlotCooldown (activeJob.SlotIndex);
			}

			Singleton<global::PlayerData>.Instance.DataModel.Jobs.RemoveJob (activeJob);
		}

		public void SkipJob (ActiveJobModel activeJob)
		{
			// This price is only displayed. SkipJobInternal looks it up again when the player
			// confirms, and Cancel does nothing.
			Cash skipCost = Singleton<SettingsProvider>.Instance.Jobs.SkipPrice.GetPrice (activeJob.Difficulty);
			MainController.ShowConfirmPopup (
				LocalizationProvider.GetString (StringKey.JOBS_SKIP_TITLE),
				string.Format (LocalizationProvider.GetString (StringKey.JOBS_SKIP_DESCRIPTION), skipCost),
				delegate {
					SkipJobInternal (activeJob);
				}, LocalizationProvider.GetString (StringKey.OK), () => {
				}, LocalizationProvider.GetString (StringKey.CANCEL)
				);
		}

		private void SkipJobInternal (ActiveJobModel activeJob)
		{
			Cash skipCost = Singleton<SettingsProvider>.Instance.Jobs.SkipPrice.GetPrice (activeJob.Difficulty);
			// CompleteSkipJob charges the Cash value that is passed into this callback, not
			// skipCost.
			PopUpService.CanUseCash (skipCost, delegate (Cash cash) {
				CompleteSkipJob (activeJob, cash);
			}, null);
		}

		private void CompleteSkipJob (ActiveJobModel activeJob, Cash cash)
		{
			Singleton<global::PlayerData>.Instance.DataModel.RemoveCash (cash);

			JobsKeeperModel jobsKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			bool isFirstJob = Singleton<SettingsProvider>.Instance.Jobs.IsFirstJob (activeJob.TemplateId);
			// A first job is removed outright and refilled without exclusions. Any other job is
			// marked skipped, and its objective is excluded so that the replacement prefers a
			// different objective. The fallback pass in CreateActiveJob ignores exclusions, so the
			// same objective can still come back.
			if (isFirstJob) {
				jobsKeeper.RemoveJob (activeJob);
				TryAddJobs (null);
			} else {
				jobsKeeper.SkipJob (activeJob);
				TryAddJobs (new List<ObjectiveType>
				{
					activeJob.Objective
				});
			}

			Singleton<global::PlayerData>.Instance.SaveAll ();
		}

		/// <summary>
		/// skipObjectives may be null. Regular slots are always handled before hot jobs.
		/// </summary>
		public void TryAddJobs (List<ObjectiveType> skipObjectives)
		{
			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			if (jobKeeper.IsFirstJobsCompleted) {
				TryAddRegularJobs (skipObjectives);
				TryAddHotJobs ();
			} else {
				TryAddFirstJobs ();
				// First jobs go in first. The flag is set the first time this call adds a regular
				// job, and only then are hot jobs added.
				bool isRegularJobAdded = TryAddRegularJobs (skipObjectives);
				if (isRegularJobAdded) {
					jobKeeper.IsFirstJobsCompleted = true;
					TryAddHotJobs ();
				}
			}
		}

		/// <summary>
		/// Each available slot receives the next unused first job. When none remain, the slot is
		/// left for TryAddRegularJobs.
		/// </summary>
		private void TryAddFirstJobs ()
		{
			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			List<AvailableJobSlotModel> availableSlots = jobKeeper.AvailableJobSlots;
			foreach (AvailableJobSlotModel availableSlot in availableSlots) {
				// Slot availability and cooldowns are judged against the server's UTC time, not
				// the device clock.
				if (jobKeeper.IsSlotAvailable (availableSlot.Index, SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime)) {
					JobTemplateModel firstJob = GetNextFirstJob ();
					if (firstJob != null) {
						ActiveJobModel activeJob = CreateFirstJob (firstJob);
						activeJob.SlotIndex = availableSlot.Index;
						jobKeeper.AddActiveJob (activeJob);
					}
				}
			}
		}

		/// <summary>
		/// Returns true if at least one slot received a job.
		/// </summary>
		private bool TryAddRegularJobs (List<ObjectiveType> skipObjectives)
		{
			bool result = false;
			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			List<AvailableJobSlotModel> availableSlots = jobKeeper.AvailableJobSlots;
			foreach (AvailableJobSlotModel availableSlot in availableSlots) {
				if (jobKeeper.IsSlotAvailable (availableSlot.Index, SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime)) {
					JobSlotModel slot = Singleton<SettingsProvider>.Instance.Jobs.GetSlotByIndex (availableSlot.Index);
					ActiveJobModel activeJob = CreateActiveJob (slot, skipObjectives);
					activeJob.SlotIndex = availableSlot.Index;
					jobKeeper.AddActiveJob (activeJob);
					result = true;
				}
			}

			return result;
		}

		private void TryAddHotJobs ()
		{
			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			HotJobModel hotJobModel = Singleton<SettingsProvider>.Instance.Jobs.HotJob;
			List<ActiveJobModel> hotJobs = jobKeeper.GetHotJobs ();
			// Tries once for each missing hot job. For example, with 1 hot job and a Limit of 3,
			// it runs twice. Each pick is random, so duplicates are possible.
			for (int i = hotJobs.Count; i < hotJobModel.Limit; i++) {
				List<JobPresetModel> presets = GetHotJobPresets ();
				if (presets.Count > 0) {
					JobPresetModel preset = presets.GetRandom ();
					ActiveJobModel activeJob = CreateActiveJob (preset);
					jobKeeper.AddActiveJob (activeJob);
				}
			}
		}

		/// <summary>
		/// Walks FirstJobsCollection in order and returns the template of the first ID that is
		/// neither active nor completed. Returns null when all of them are used.
		/// </summary>
		private JobTemplateModel GetNextFirstJob ()
		{
			JobsKeeperModel jobKeeper = Singleton<global::PlayerData>.Instance.DataModel.Jobs;
			List<FirstJobModel> jobs = Singleton<SettingsProvider>.Instance.Jobs.FirstJobsCollection;
			for (int i = 0; i < jobs.Count; i++) {
				string id = jobs[i].ID;
				if (!jobKeeper.IsJobActive (id) && !jobKeeper.IsJobCompleted (id)) {
					return Singleton<SettingsProvider>.Instance.JobsTemplatesCollection.GetTemplateById (id);
				}
			}

			return null;
		}

		/// <summary>
		/// First jobs are always Regular at difficulty 0.
		/// </summary>
		private ActiveJobModel CreateFirstJob (JobTemplateModel jobTemplate)
		{
			if (jobTemplate == null) {
				Debug.LogError ("Job template is NULL!");
				return null;
			}

			JobPresetModel preset = new JobPresetModel {
				Type = JobType.Regular,
				Difficulty = 0,
				Template = jobTemplate
			};

			return CreateActiveJob (preset);
		}

		private ActiveJobModel CreateActiveJob (JobSlotModel jobSlot, List<ObjectiveType> skipObjectives)
		{
			if (jobSlot == null) {
				Debug.LogError ("Job slot is NULL!");
				return null;
			}

			// The first pass skips objectives that are already active or passed in. If that yields
			// nothing, the second pass accepts any objective.
			List<JobPresetModel> jobPresets = GetJobPresets (jobSlot, true, skipObjectives);
			if (jobPresets.Count == 0) {
				jobPresets = GetJobPresets (jobSlot, false, skipObjectives);
			}

			if (jobPresets.Count > 0) {
				return CreateActiveJob (jobPresets.GetRandom ());
			}

			Debug.LogError ("Can't create job!");
			return null;
		}

		/// <summary>
		/// Builds one preset for each template, each difficulty in the slot's inclusive Min..Max
		/// range, and each job type the slot allows. When onlyUnique is false, excluded objectives
		/// are ignored. A slot can be Daily, Weekly and Regular at once, so one template and
		/// difficulty can add up to three presets, which weights the random pick. For example, Min
		/// 1 and Max 2 on a daily and regular slot, with a daily-allowed template, gives four
		/// presets.
		/// </summary>
		private List<JobPresetModel> GetJobPresets (JobSlotModel jobSlot, bool onlyUnique,
			List<ObjectiveType> skipObjectives)
		{
			List<JobPresetModel> jobPresets = new List<JobPresetModel> ();
			List<ObjectiveType> excludeObjectives
				= Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetActiveJobsObjectiveTypes ();
			if (skipObjectives != null) {
				excludeObjectives.AddRange (skipObjectives);
			}

			JobTemplateModel[] templates = Singleton<SettingsProvider>.Instance.JobsTemplatesCollection.JobTemplates;
			foreach (JobTemplateModel template in templates) {
				for (int diff = jobSlot.Difficulty.Min; diff <= jobSlot.Difficulty.Max; diff++) {
					bool isUnique = !onlyUnique || !excludeObjectives.Contains (GetObjectiveType (template.ObjectiveType));
					if (template.Difficulties.IsAllowed (diff) && isUnique) {
						if (jobSlot.IsDaily && template.IsDailyAllowed) {
							jobPresets.Add (new JobPresetModel {
								Template = template,
								Type = JobType.Daily,
								Difficulty = diff
							});
						}

						if (jobSlot.IsWeekly && template.IsWeeklyAllowed) {
							jobPresets.Add (new JobPresetModel {
								Template = template,
								Type = JobType.Weekly,
								Difficulty = diff
							});
						}

						if (jobSlot.IsRegular) {
							jobPresets.Add (new JobPresetModel {
								Template = template,
								Type = JobType.Regular,
								Difficulty = diff
							});
						}
					}
				}
			}

			return jobPresets;
		}

		/// <summary>
		/// Hot presets ignore slots and always try difficulties 0 through 3.
		/// </summary>
		private List<JobPresetModel> GetHotJobPresets ()
		{
			List<JobPresetModel> jobPresets = new List<JobPresetModel> ();
			JobTemplateModel[] templates = Singleton<SettingsProvider>.Instance.JobsTemplatesCollection.JobTemplates;
			foreach (JobTemplateModel template in templates) {
				for (int diff = 0; diff < 4; diff++) {
					if (template.IsHotAllowed && template.Difficulties.IsAllowed (diff)) {
						jobPresets.Add (new JobPresetModel {
							Template = template,
							Type = JobType.Hot,
							Difficulty = diff
						});
					}
				}
			}

			return jobPresets;
		}

		private ActiveJobModel CreateActiveJob (JobPresetModel jobPreset)
		{
			// coefficient drives the objective and the hot timer, while rewardCoefficient drives
			// hot rewards. Hot jobs scale only the reward, and daily or weekly jobs scale only the
			// objective. For example, with a multiplier of 1.5 and a hot RewardMultiplayer of 2,
			// rewards use 3 and the timer uses 1.5. With a DailyCoefficient of 2, the objective
			// uses 3.
			float coefficient = jobPreset.Template.Difficulties.GetMultiplier (jobPreset.Difficulty);
			float rewardCoefficient = coefficient;
			if (jobPreset.Type == JobType.Hot) {
				rewardCoefficient *= Singleton<SettingsProvider>.Instance.Jobs.HotJob.RewardMultiplayer;
			} else if (jobPreset.Type == JobType.Daily) {
				coefficient *= jobPreset.Template.DailyCoefficient;
			} else if (jobPreset.Type == JobType.Weekly) {
				coefficient *= jobPreset.Template.WeeklyCoeffiecient;
			}

			int objectiveScale = jobPreset.Template.ObjectiveScale;
			// The number of times this template has been completed. It feeds the step-based
			// GetValue for objectives and non-hot rewards.
			int currentStep = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetCompleteCount (jobPreset.Template.ID);
			List<JobsDropTableModel> jobsRewards = Singleton<SettingsProvider>.Instance.JobsLootCollection
				.GetRandomJobsDropTable (jobPreset.Template.Rewards);

			// Guaranteed rewards are added after the random drop tables, so a job gets both.
			JobsDropTableModel[] guaranteedReward = jobPreset.Template.GuaranteedReward;
			if (guaranteedReward != null && guaranteedReward.Length > 0) {
				jobsRewards.AddRange (guaranteedReward);
			}

			List<RewardModel> rewards = new List<RewardModel> ();
			for (int i = 0; i < jobsRewards.Count; i++) {
				// Hot rewards are random values scaled by rewardCoefficient. Other rewards follow
				// the completion step with a multiplier of 1, so difficulty does not change them.
				int value = jobPreset.Type == JobType.Hot
					? jobsRewards[i].Value.GetRandom (rewardCoefficient) : jobsRewards[i].Value
						.GetValue (currentStep, objectiveScale, 1f);
				RewardModel reward = new RewardModel {
					Type = jobsRewards[i].Type,
					Subtype = jobsRewards[i].Subtype,
					Value = value
				};

				rewards.Add (reward);
			}

			long startTime = 0L;
			long duration = 0L;
			int objectiveValue = 0;
			// Hot jobs are queued: the start is the later of the last hot start and now, plus a
			// random Frequency, and that value is stored back. For example, with now at 1000, a
			// last start of 900 and a frequency of 300, the job starts at 1300. A following job
			// with a frequency of 200 starts at 1500.
			if (jobPreset.Type == JobType.Hot) {
				startTime = Singleton<global::PlayerData>.Instance.DataModel.Jobs.LastHotJobStartTime;
				if (startTime < SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime) {
					startTime = SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;
				}

				startTime += Singleton<SettingsProvider>.Instance.Jobs.HotJob.Frequency.GetRandom ();
				Singleton<global::PlayerData>.Instance.DataModel.Jobs.LastHotJobStartTime = startTime;

				// Rounded up. For example, a BaseTimerValue of 600 times 1.5 gives 900.
				duration = Mathf.CeilToInt (Singleton<SettingsProvider>.Instance.Jobs.HotJob.BaseTimerValue *
					coefficient);
				objectiveValue = jobPreset.Template.ObjectiveValue.GetRandom (coefficient);
			} else if (jobPreset.Type == JobType.Regular) {
				startTime = SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;
				// Regular jobs last the template's Timer, a random span within its Min and Max.
				duration = jobPreset.Template.Timer.GetRandom ();
				objectiveValue = jobPreset.Template.ObjectiveValue.GetValue (currentStep, objectiveScale, coefficient);
			} else if (jobPreset.Type == JobType.Daily) {
				// Duration runs from now to the end of the server day, so EndTime equals
				// UtcEndDayTime. Weekly jobs below do the same with the end of the week.
				startTime = SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;
				duration = (int)(SingletonMonoBehaviour<ServerTimeService>.Instance.UtcEndDayTime -
					SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
				Debug.LogWarning ("currentStep Daily: " + currentStep + " : " + objectiveScale + " : " + coefficient);
				objectiveValue = jobPreset.Template.ObjectiveValue.GetValue (currentStep, objectiveScale, coefficient);
				Debug.Log ("objectiveValue: " + objectiveValue);
			} else if (jobPreset.Type == JobType.Weekly) {
				startTime = SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime;
				duration = (int)(SingletonMonoBehaviour<ServerTimeService>.Instance.UtcEndWeekTime -
					SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
				Debug.LogWarning ("currentStep Weekly: " + currentStep + " : " + objectiveScale + " : " + coefficient);
				objectiveValue = jobPreset.Template.ObjectiveValue.GetValue (currentStep, objectiveScale, coefficient);
				Debug.Log ("objectiveValue: " + objectiveValue);
			}

			// Progress starts at 0. The objective is resolved through objectiveMap.
			ActiveJobModel activeJob = new ActiveJobModel {
				TemplateId = jobPreset.Template.ID,
				Name = jobPreset.Template.Name,
				Description = jobPreset.Template.Description,
				Type = jobPreset.Type,
				Objective = GetObjectiveType (jobPreset.Template.ObjectiveType),
				ObjectiveValue = objectiveValue,
				Rewards = rewards,
				Count = 0,
				Difficulty = jobPreset.Difficulty,
				StartTime = startTime,
				EndTime = startTime + duration,
				Requirements = jobPreset.Template.GetRequirements()
			};
			
			Debug.Log ($"Active job created. {activeJob}");
			Debug.Log ($"           Job requirements. {activeJob.Requirements}");
			return activeJob;
		}

		private ObjectiveType GetObjectiveType (string objective)
		{
			if (objectiveMap.ContainsKey (objective)) {
				return objectiveMap[objective];
			}

			return ObjectiveType.Undefinned;
		}

		/// <summary>
		/// Jobs are counted as expired against server UTC time. As in RemoveJob, each non-hot job
		/// starts its slot cooldown before it is removed.
		/// </summary>
		public void RemoveExpiredJobs ()
		{
			List<ActiveJobModel> expiredJobs
				= Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetExpiredJobs (
					SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
			for (int i = 0; i < expiredJobs.Count; i++) {
				if (expiredJobs[i].Type != JobType.Hot) {
					Singleton<JobsService>.Instance.SetSlotCooldown (expiredJobs[i].SlotIndex);
				}

				Singleton<global::PlayerData>.Instance.DataModel.Jobs.RemoveJob (expiredJobs[i]);
			}
		}

		private void RemoveNotExistingJobs ()
		{
			List<ActiveJobModel> activeJobs = Singleton<global::PlayerData>.Instance.DataModel.Jobs.ActiveJobs;
			List<CompletedJobModel> completedJobs = Singleton<global::PlayerData>.Instance.DataModel.Jobs.CompletedJobs;
			Dictionary<string, JobTemplateModel> jobTemplates =
				Singleton<SettingsProvider>.Instance.JobsTemplatesCollection.JobTemplatesCollection;
			for (int i = activeJobs.Count - 1; i >= 0; i--) {
				if (!jobTemplates.ContainsKey (activeJobs[i].TemplateId)) {
					Debug.Log (string.Format ("Remove job: {0}", activeJobs[i].TemplateId));
					activeJobs.Remove (activeJobs[i]);
				}
			}

			for (int i = completedJobs.Count - 1; i >= 0; i--) {
				if (!jobTemplates.ContainsKey (completedJobs[i].TemplateId)) {
					Debug.Log (string.Format ("Remove completed job: {0}", completedJobs[i].TemplateId));
					completedJobs.Remove (completedJobs[i]);
				}
			}
		}
	}
}
