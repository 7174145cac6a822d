/*
 * Displays one row of the jobs list. It switches between a job information child view and a slot
 * information child view, depending on which model the row holds. Owners call one of the
 * Initialize overloads, may call UpdateView later to refresh, and call PlayClaimAnimation to run
 * the claim sequence. IsWaitAnimation stays true from that call until the item animator reports
 * completion, which then runs the stored callback.
 */
using Scripts.Extensions;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Slot;
using Scripts.Services.Jobs;
using Scripts.Utils;
using UnityEngine;

namespace Scripts.UI.Panels.Jobs
{
	public class JobItemView : MonoBehaviour
	{
		[SerializeField] private JobInformationView jobInformationView;
		[SerializeField] private SlotInformationView slotInformationView;
		[SerializeField] private JobItemAnimator jobItemAnimator;

		private System.Action onCompleteAnimation;

		public ActiveJobModel ActiveJob { get; private set; }

		public JobSlotModel JobSlot { get; private set; }

		private void Awake()
		{

		}

		/// <summary>
		/// Clearing both references here means a row that was disabled before reuse starts with no
		/// job and no slot, so a later Initialize(job, isNew) leaves JobSlot null.
		/// </summary>
		private void OnDisable()
		{
			ActiveJob = null;
			JobSlot = null;
		}

		public bool IsWaitAnimation { get; private set; }

		public void Initialize(ActiveJobModel job, bool isNew)
		{
			this.ActiveJob = job;
			UpdateView();

			if (isNew) {
				this.jobItemAnimator.PlayAppearAnimation();
			}
		}

		public void Initialize(JobSlotModel slot, ActiveJobModel job, bool isNew)
		{
			this.JobSlot = slot;
			this.ActiveJob = job;
			UpdateView();

			if (isNew) {
				this.jobItemAnimator.PlayAppearAnimation();
			}
		}

		public GameObject GetClaimButton()
		{
			return jobInformationView.GetClaimButton();
		}

		public void ClickClaim()
		{
			jobInformationView.OnClickClaim();
		}

		public bool IsJobCompleted()
		{
			return ActiveJob != null && ActiveJob.IsCompleted;
		}

		/// <summary>
		/// ActiveJob takes precedence, so a slot row that holds a job shows the job view. Only a
		/// row with a slot and no job shows the slot view. With neither set, nothing changes.
		/// </summary>
		public void UpdateView()
		{
			if (this.ActiveJob != null) {
				UpdateView(ActiveJob);
				return;
			}

			if (this.JobSlot != null) {
				UpdateView(this.JobSlot);
				return;
			}
		}

		private void UpdateView(ActiveJobModel job)
		{
			slotInformationView.gameObject.SetActive(false);
			jobInformationView.gameObject.SetActive(true);
			jobInformationView.Initialize(job);
		}

		private void UpdateView(JobSlotModel slot)
		{
			jobInformationView.gameObject.SetActive(false);
			slotInformationView.gameObject.SetActive(true);
			slotInformationView.Initialize(slot);
		}

		/// <summary>
		/// When the job is in ReadyClaim, the information view's claim animation runs first and the
		/// item animator starts only when it ends. Otherwise the item animator runs alone. A second
		/// call before completion replaces the stored callback.
		/// </summary>
		public void PlayClaimAnimation(System.Action onComplete)
		{
			IsWaitAnimation = true;
			this.onCompleteAnimation = onComplete;

			if (this.ActiveJob != null && this.ActiveJob.AnimationState == ClaimAnimationState.ReadyClaim) {
				jobInformationView.PlayClaimAnimation(() => {					
					jobItemAnimator.PlayClaimAnimation(OnCompleteAnimation);
				});
			} else {
				jobItemAnimator.PlayClaimAnimation(OnCompleteAnimation);
			}
		}

		public void SetActive(bool value)
		{
			this.jobInformationView.SetActive(value);
			this.slotInformationView.SetActive(value);
		}

		private void OnCompleteAnimation()
		{
			this.IsWaitAnimation = false;
			this.onCompleteAnimation.SafeInvoke();
		}
	}
}
