/*
 * Card for one active job. OnInitialize binds the labels, buttons and reward view to the job and
 * draws it. The timer's completion event redraws the card, so a job that runs out of time switches
 * to its failed look. UpdateView picks the icon, timer and fail image from the job state and
 * server time; UpdateButtonsView decides which of claim, dismiss and skip are shown and usable.
 * Claim and dismiss first move the job's claim state out of Idle, then call JobsService.
 */
using System;


namespace Scripts.UI.Panels.Jobs
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;
    using Scripts.Core.Types;
    using Scripts.Extensions;
    using Scripts.Models.Player.Jobs;
    using Scripts.Services.Jobs;
    using Scripts.Services.ServerTime;
    using Scripts.UI.Components;
    using Scripts.Utils;
    using Scripts.Utils.Grayscale;

    public class JobInformationView : DataContextView<ActiveJobModel>
    {
        [SerializeField] private Image iconImage = null;
        [SerializeField] private RewardView rewardView = null;
        [SerializeField] private TimerView timerView = null;
        [SerializeField] private TitleView titleView = null;

        [SerializeField] private LocalizedButton claimButton = null;
        [SerializeField] private LocalizedButton dismissButton = null;
        [SerializeField] private Button skipButton = null;
        [SerializeField] private GameObject failImage = null;

        [SerializeField] private TextMeshProUGUI requiremetsText = null;
        [SerializeField] private TextMeshProUGUI objectiveText = null;
        [SerializeField] private JobItemAnimator jobItemAnimator;

        /// <summary>
        /// View-level flag set through SetActive, separate from the job being active in time. Claim
        /// and dismiss stay unusable while it is false.
        /// </summary>
        private bool isActive;


        protected override void Awake()
        {
            base.Awake();
        }


        /// <summary>
        /// The skip listener lives only while the object is enabled, matching the removal in
        /// OnDisable.
        /// </summary>
        void OnEnable()
        {
            skipButton.onClick.AddListener(this.OnClickSkip);
        }

        private void OnDisable()
        {
            skipButton.onClick.RemoveListener(this.OnClickSkip);
        }

        #region View

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Subscribed here and removed in OnUninitialize, so only an initialised card redraws
            // when the timer ends.
            timerView.TimerCompleteEvent += UpdateView;

            this.requiremetsText.text = LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS);
            this.claimButton.Initialize(StringKey.JOBS_CLAIM, OnClickClaim);
            this.dismissButton.Initialize(StringKey.JOBS_DISSMISS, OnClickDismiss);
            this.rewardView.Initialize(this.ContextData);
            // Each initialisation resets the claim state to Idle so that the buttons can become
            // usable.
            this.ContextData.SetClaimState(ClaimAnimationState.Idle);

            this.UpdateView();
        }

        protected override void OnUninitialize()
        {
            base.OnUninitialize();

            timerView.TimerCompleteEvent -= UpdateView;
        }

        #endregion

        #region UI...

        private void UpdateView()
        {
            this.titleView.Initialize(this.ContextData);
            this.objectiveText.text = JobUtils.GetDescription(this.ContextData);
            // Optional parts are hidden first, then one state turns some back on. Completed shows
            // the icon. Still running shows the icon plus, for non-daily jobs, the timer.
            // Otherwise the fail image shows.
            this.failImage.SetActive(false);
            this.timerView.gameObject.SetActive(false);
            this.iconImage.gameObject.SetActive(false);

            this.iconImage.sprite = ResourcesManager.GetJobSprite(this.ContextData.Objective.ToString());

            if (this.ContextData.IsCompleted)
            {
                this.iconImage.gameObject.SetActive(true);
            }
            else if (this.ContextData.IsActive(ServerTimeService.Instance.UtcCurrentTime))
            {
                this.iconImage.gameObject.SetActive(true);

                if (this.ContextData.Type != JobType.Daily)
                {
                    this.timerView.gameObject.SetActive(true);
                    this.timerView.Initialize(this.ContextData);
                }
            }
            else
            {
                this.failImage.SetActive(true);
            }

            this.UpdateButtonsView();
        }

        #endregion

        #region Listerner

        public void OnClickClaim()
        {
            // Leaving Idle before the service call makes UpdateButtonsView switch the claim and
            // dismiss UI off right away.
            this.ContextData.SetClaimState(ClaimAnimationState.ReadyClaim);
            UpdateButtonsView();
            JobsService.Instance.ClaimReward(this.ContextData);
        }

        private void OnClickDismiss()
        {
            this.ContextData.SetClaimState(ClaimAnimationState.ReadyDismiss);
            UpdateButtonsView();
            JobsService.Instance.Dismiss(this.ContextData);
        }

        private void OnClickSkip()
        {
            // Skip leaves the claim state as it is, so the buttons keep their current enabled
            // state.
            UpdateButtonsView();
            JobsService.Instance.SkipJob(this.ContextData);
        }

        #endregion

        public GameObject GetClaimButton()
        {
            return this.claimButton.gameObject;
        }

        public void PlayClaimAnimation(Action onComplete)
        {
            UpdateButtonsView();
            this.rewardView.PlayClaimAnimation(onComplete);

            if (this.ContextData != null)
            {
                this.ContextData.SetClaimState(ClaimAnimationState.Animated);
            }
        }

        public void SetActive(bool value)
        {
            // A repeated call with the same value does nothing.
            if (this.isActive == value)
            {
                return;
            }

            this.isActive = value;

            this.UpdateButtonsView();
        }

        private void UpdateButtonsView()
        {
            // With no job bound there is nothing to update.
            if (this.ContextData == null)
            {
                return;
            }

            bool isCompleted = this.ContextData.IsCompleted;
            // isRunning is true while the job is still running and not completed.
            // isExpired means the job is neither completed nor running, so its time has run out.
            bool isRunning = !isCompleted && this.ContextData.IsActive(ServerTimeService.Instance.UtcCurrentTime);
            bool isExpired = !isCompleted && !isRunning;

            // Expired: only dismiss is shown, usable when the card is active and idle. Otherwise
            // claim is shown but is usable only once the job is completed, so a running job shows
            // a disabled claim button.
            if (isExpired)
            {
                bool value = this.isActive && this.ContextData.AnimationState == ClaimAnimationState.Idle;

                this.claimButton.gameObject.SetActive(false);
                this.dismissButton.gameObject.SetActive(true);

                dismissButton.gameObject.SetEnableUI(value);
            }
            else
            {
                bool value = this.isActive && !isRunning && this.ContextData.AnimationState == ClaimAnimationState.Idle;

                this.claimButton.gameObject.SetActive(true);
                this.dismissButton.gameObject.SetActive(false);

                claimButton.gameObject.SetEnableUI(value);
            }

            // Skip appears only for running regular jobs and is usable only in the Idle claim
            // state.
            this.skipButton.gameObject.SetActive(isRunning && this.ContextData.Type == JobType.Regular);
            this.skipButton.gameObject.SetEnableUI(this.ContextData.AnimationState == ClaimAnimationState.Idle);
        }
    }
}
