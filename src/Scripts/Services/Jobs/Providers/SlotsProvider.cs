/*
 * Manages the player's job slots against the slot configuration. Free slots appear once the level
 * is reached, paid slots are bought with cash, and a slot's cooldown can be set, skipped for cash,
 * or reset by a rewarded ad. Player slots and config slots are matched by the same Index. Actions
 * that need a cash confirmation or an ad finish later and report through successCallback.
 */
using System;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.ServerTime;
using Scripts.Services.PopUp;

namespace Scripts.Services.Jobs.Providers
{
	public class SlotsProvider
	{
		public SlotsProvider()
		{
		}


		/// <summary>
		/// For each configured slot that is free and whose level is met, reuses the player's
		/// existing slot or creates one with no cooldown, then passes it to AddSlot.
		/// </summary>
		public void CheckAvailableSlots()
		{
			JobSlotModel[] jobSlots = Singleton<SettingsProvider>.Instance.Jobs.JobSlots;

			for (var i = 0; i < jobSlots.Length; i++)
			{
				JobSlotModel jobSlot = jobSlots[i];

				var hasRequiredLevel = Singleton<global::PlayerData>.Instance.DataModel.HasRequiredLevel(jobSlot.UnlockAtLevel);

				if (jobSlot.UnlockPrice.IsFree() && hasRequiredLevel)
				{
					AvailableJobSlotModel availableSlot = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(jobSlot.Index);

					if (availableSlot == null)
					{
						availableSlot = new AvailableJobSlotModel
						{
							Index = jobSlot.Index,
							EndCoolDownTime = 0
						};
					}

					Singleton<global::PlayerData>.Instance.DataModel.Jobs.AddSlot(availableSlot);
				}
			}
		}


		/// <summary>
		/// The level is checked first. A slot the player already has shows an error popup naming
		/// its index; otherwise the price goes to PopUpService.CanUseCash, whose callback runs the
		/// private overload with the chosen cash.
		/// </summary>
		public void UnlockSlot(JobSlotModel slot, Action successCallback)
		{
			AvailableJobSlotModel availableSlot = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(slot.Index);

			var hasRequiredLevel = Singleton<global::PlayerData>.Instance.DataModel.HasRequiredLevel(slot.UnlockAtLevel);
			if (!hasRequiredLevel)
			{
				UnityEngine.Debug.LogError("Player does not have required level to unlock slot");
				return;
			}

			if (availableSlot != null)
			{
				ConfirmPopupPanel confirmPopup =
					MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.JOBS_ERROR_TITLE)
					, string.Format(LocalizationProvider.GetString(StringKey.JOBS_UNLOCK_FAIL), slot.Index));

				confirmPopup.AddDescriptionIcon(ResourcesManager.GetSprite("icon_desc_fail"));
			}
			else
			{
				PopUpService.CanUseCash(slot.UnlockPrice, (cash) => UnlockSlot(slot, successCallback, cash), null);
			}
		}


		public void SkipWaiting(JobSlotModel slot, Action successCallback)
		{
			AvailableJobSlotModel availableSlot = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(slot.Index);

			if (availableSlot != null)
			{
				// Seconds left on the cooldown by server time. Example: EndCoolDownTime 1000 and
				// now 880 give 120, which TimeToCash prices as a two-minute span using the slot's
				// cash mask.
				var timeLeft = (int)(availableSlot.EndCoolDownTime - SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);

				// With no cooldown configured, or with the cooldown already over, success is
				// reported at once; a slot the player does not have gets no callback at all.
				if (slot.Cooldown > 0 && timeLeft > 0)
				{
					Cash cash = TimeUtil.TimeToCash(new TimeSpan(0, 0, timeLeft), slot.GetCashMask());

					PopUpService.CanUseCash(cash, (c) =>
					{
						// Cash is removed only after the player confirms in the popup, and then
						// the slot's use is reset.
						Singleton<global::PlayerData>.Instance.DataModel.RemoveCash(c);

						availableSlot.ResetUse();

						successCallback.SafeInvoke();
					}, null);
				}
				else
				{
					successCallback.SafeInvoke();
				}
			}
		}


		public void WatchAd(JobSlotModel slot, Action successCallback)
		{
			// Runs after the ad grants its reward: resets the slot if the player has it, and
			// reports success either way.
			Callbacks.EmptyCallback rewardedAction = () =>
				{
					AvailableJobSlotModel availableSlot = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(slot.Index);

					if (availableSlot != null)
					{
						availableSlot.ResetUse();
					}

					successCallback.SafeInvoke();
				};

			Callbacks.StringCallback dismissedAction = (string responce) =>
				{
					MainController.ShowConfirmPopup(StringKey.VIDEO_ERROR_TITLE, StringKey.VIDEO_ERROR_DESCRIPTION);
				};

			if (AdsManager.RewardedVideoReady)
			{
				AdsManager.ShowRewardedVideo(dismissedAction, rewardedAction);
			}
			else if (AdsManager.RewardedVideoReady)
			{
				AdsManager.ShowRewardedVideo(dismissedAction, rewardedAction);
			}
			else
			{
				// No video is ready, so the player sees a popup and successCallback is not run.
				MainController.ShowConfirmPopup(StringKey.NO_VIDEO_REWARD_TITLE, StringKey.NO_VIDEO_REWARD_DESCRIPTION);
			}
		}


		private void UnlockSlot(JobSlotModel slot, Action successCallback, Cash cash)
		{
			// Charges the cash chosen in the popup, then adds the slot with no cooldown.
			Singleton<global::PlayerData>.Instance.DataModel.RemoveCash(cash);

			var availableSlot = new AvailableJobSlotModel
			{
				Index = slot.Index,
				EndCoolDownTime = 0
			};

			Singleton<global::PlayerData>.Instance.DataModel.Jobs.AddSlot(availableSlot);

			successCallback.SafeInvoke();
		}


		public void SetSlotCooldown(int index)
		{
			var slotIndex = index;

			AvailableJobSlotModel availableSlot = Singleton<global::PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(slotIndex);

			JobSlotModel slot = Singleton<SettingsProvider>.Instance.Jobs.GetSlotByIndex(slotIndex);

			// Both the player's slot and its config must exist, otherwise nothing changes; the
			// cooldown length comes from config and starts at the current server time.
			if (availableSlot != null && slot != null)
			{
				availableSlot.SetCoolDownTime(slot.Cooldown, SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
			}
		}
	}
}
