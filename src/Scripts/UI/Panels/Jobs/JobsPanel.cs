/*
 * Panel that hosts the jobs list. While shown, it relays the list's activation updates through
 * UpdateJobsEvent: true after server time arrives, false when rows are deactivated. On close it
 * asks the jobs service to drop expired jobs.
 */
using System;
using Scripts.Extensions;
using Scripts.Services.Jobs;
using Scripts.UI.Components;
using Scripts.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scripts.UI.Panels.Jobs
{
	public class JobsPanel : BasePanel 
	{
		[SerializeField] private ScrollRect scrollRect;
		[SerializeField] private RectTransform panelRoot;
		[SerializeField] private JobsView jobsView;

		public event Action<bool> UpdateJobsEvent;

		public override void Show()
		{
			base.Show();
			jobsView.UpdateViewEvent += OnUpdatejobsView;
		}
		
		public override void Hide()
		{
			base.Hide();
			jobsView.UpdateViewEvent -= OnUpdatejobsView;
		}
		
		public void OnCloseButton()
		{
			SoundsPlayer.Instance.OnButtonClick();
			Close();
		}

		/// <summary>
		/// A normalized vertical position of 1 scrolls the list back to its top after the layout
		/// changes.
		/// </summary>
		protected override void OnChangeOrientation(Orientation newOrientation)
		{
			base.OnChangeOrientation(newOrientation);
			scrollRect.verticalNormalizedPosition = 1;
		}

		public override void OnPanelClosed()
		{
			base.OnPanelClosed();

			// The cleanup is skipped when no service instance exists.
			if (JobsService.Instance == null) {
				return;
			}
			
			JobsService.Instance.RemoveExpiredJobs();
		}

		private void OnUpdatejobsView(bool result)
		{
			UpdateJobsEvent.SafeInvoke(result);
		}

		public JobItemView GetCompletedJobSlot()
		{
			return jobsView.GetCompletedJobSlot();
		}
	}
}
