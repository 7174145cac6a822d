/*
 * Shows the state of one job slot and offers the matching action. If the slot is not yet
 * available, it shows locked info and either the required level or an unlock button with a price.
 * If the slot needs an ad, it shows a watch-ad button. If the slot is cooling down, it shows a
 * countdown and a skip button whose cash cost tracks the time left. UpdateView resets every widget
 * and then picks one state from player data. In the cooldown state a coroutine refreshes the timer
 * and calls JobsService to rebuild slots when it reaches zero. Button clicks go to JobsService
 * with the slot's settings model.
 */
using System.Collections;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.Jobs;
using Scripts.Services.ServerTime;
using Scripts.UI.Components;
using Scripts.Utils.Grayscale;
using TMPro;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
    using PlayerData = global::PlayerData;
    public class SlotInformationView : DataContextView<JobSlotModel>
    {
        [SerializeField] private TextMeshProUGUI informationText;
        [SerializeField] private TextMeshProUGUI requiredLevelText;
        [SerializeField] private TextMeshProUGUI timerInformationText;
        [SerializeField] private TextMeshProUGUI timerText;

        [SerializeField] private LocalizedWithSubLabelButton unlockButton;
        [SerializeField] private LocalizedButton watchAdButton;
        [SerializeField] private LocalizedWithSubLabelButton skipWaitingButton;

        [SerializeField] private GameObject unlockImage;
        [SerializeField] private GameObject watchAdImage;
        [SerializeField] private GameObject skipWaitingImage;

        /// <summary>
        /// Seconds between countdown refreshes.
        /// </summary>
        [SerializeField] private float updateTime = 0.3f;

        /// <summary>
        /// Handle of the countdown coroutine; assigned only in the cooldown branch of UpdateView.
        /// </summary>
        private Coroutine coroutine;
        /// <summary>
        /// Looked up by ContextData.Index from player data; null means the player does not have the
        /// slot yet, so it is shown as locked.
        /// </summary>
        private AvailableJobSlotModel availableSlot;

        /// <summary>
        /// Stored by SetActive.
        /// </summary>
        private bool isActive;

        protected override void Awake()
        {
            base.Awake();
        }

        /// <summary>
        /// Runs until stopped. Each tick it updates only when there is context data, a slot and a
        /// positive cooldown end time.
        /// </summary>
        private IEnumerator UpdateTimerCoroutine()
        {
            while (true)
            {
                if (ContextData != null && availableSlot != null && availableSlot.EndCoolDownTime > 0)
                {
                    // Truncated to whole seconds; for example, an end time of 125.7 with a server
                    // time of 100 gives 25.
                    var timeLeft = (int)(availableSlot.EndCoolDownTime - SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime);
                    if (timeLeft > 0)
                    {
                        timerText.text = TimeUtil.StringTimeFromSeconds(timeLeft);

                        // The skip price is recomputed every tick from the remaining time and the
                        // slot's cash mask, so it falls as the timer runs.
                        var skipCashValue = TimeUtil.TimeToCash(new System.TimeSpan(0,0,timeLeft), ContextData.GetCashMask());
                        skipWaitingButton.SetSubLabel(skipCashValue.ToString());
                    }
                    else
                    {
                        // At zero or below, the timer stops and JobsService rebuilds slots and
                        // jobs.
                        StopTimerCoroutine();
                        Singleton<JobsService>.Instance.SetupSlotsAndJobs();
                    }
                }

                yield return new WaitForSeconds(updateTime);
            }
        }

        /// <summary>
        /// Nothing restarts the timer on enable; only a later UpdateView starts it again.
        /// </summary>
        private void OnDisable()
        {
            StopTimerCoroutine();
        }

        private void StopTimerCoroutine()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            UpdateView();
        }

        /// <summary>
        /// Stops any running timer first, so re-initialising cannot leave two coroutines updating
        /// the same text.
        /// </summary>
        private void UpdateView()
        {
            StopTimerCoroutine();
            availableSlot = Singleton<PlayerData>.Instance.DataModel.Jobs.GetSlotByIndex(ContextData.Index);

            // Every optional widget is hidden first; each branch below then turns on only its own
            // set.
            timerText.gameObject.SetActive(false);

            unlockImage.SetActive(false);
            watchAdImage.SetActive(false);
            skipWaitingImage.SetActive(false);

            informationText.gameObject.SetActive(false);
            requiredLevelText.gameObject.SetActive(false);
            timerInformationText.gameObject.SetActive(false);
            watchAdButton.gameObject.SetActive(false);
            skipWaitingButton.gameObject.SetActive(false);
            unlockButton.gameObject.SetActive(false);

            if (availableSlot != null)
            {
                // The ad requirement is checked before the cooldown, so a slot needing an ad never
                // shows the timer.
                if (availableSlot.NeedWatchAd())
                {
                    watchAdImage.SetActive(true);
                    watchAdButton.gameObject.SetActive(true);
                    watchAdButton.Initialize(StringKey.JOBS_WATCH_AD, OnClickWatchAd);
                    informationText.text = LocalizationProvider.GetString(StringKey.JOBS_SLOT_WATCH_AD_INFO);
                    informationText.gameObject.SetActive(true);
                }
                else
                {
                    if (availableSlot.WaitingCoolDown(SingletonMonoBehaviour<ServerTimeService>.Instance.UtcCurrentTime))
                    {
                        timerText.gameObject.SetActive(true);
                        skipWaitingImage.SetActive(true);
                        skipWaitingButton.gameObject.SetActive(true);
                        skipWaitingButton.Initialize(StringKey.JOBS_SKIP_WAITING, string.Empty, OnClickSkipWaiting);
                        timerInformationText.text = LocalizationProvider.GetString(StringKey.JOBS_SLOT_COOLDOWN_INFO);
                        timerInformationText.gameObject.SetActive(true);
                        coroutine = StartCoroutine(UpdateTimerCoroutine());
                    }
                    else
                    {
                        // An available slot that needs no ad and is not cooling down shows nothing
                        // beyond the reset state.
                        Debug.LogError("!!!!+++");
                    }
                }
            }
            else
            {
                // The locked text is always shown. The level check below decides between the
                // requirement text and the unlock button.
                unlockImage.SetActive(true);
                informationText.text = string.Format(LocalizationProvider.GetString(StringKey.JOBS_SLOT_LOCKED_INFO), ContextData.UnlockAtLevel);
                informationText.gameObject.SetActive(true);
                if (!Singleton<PlayerData>.Instance.DataModel.HasRequiredLevel(ContextData.UnlockAtLevel))
                {
                    requiredLevelText.gameObject.SetActive(true);
                    requiredLevelText.text = string.Format(LocalizationProvider.GetString(StringKey.JOBS_SLOT_UNLOCK_AT_LEVEL_INFO), ContextData.UnlockAtLevel);
                }
                else
                {
                    unlockButton.gameObject.SetActive(true);
                    unlockButton.Initialize(StringKey.JOBS_UNLOCK, ContextData.UnlockPrice.ToString(), OnClickUnlock);
                }
            }
        }

        private void OnClickWatchAd()
        {
            Singleton<JobsService>.Instance.WatchAd(ContextData);
        }

        private void OnClickSkipWaiting()
        {
            Singleton<JobsService>.Instance.SkipWaiting(ContextData);
        }

        private void OnClickUnlock()
        {
            Singleton<JobsService>.Instance.UnlockSlot(ContextData);
        }

        /// <summary>
        /// Only the watch-ad button is greyed or restored; the other buttons are not affected.
        /// </summary>
        public void SetActive(bool value)
        {
            isActive = value;
            GrayscaleUtils.SetEnableUI(watchAdButton.gameObject, isActive);
        }
    }
}
