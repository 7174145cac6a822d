/*
 * Second jobs sub-step: finds the open jobs panel and, if it holds a completed job slot,
 * highlights that slot's claim button. The click claims the job and completes the sub-step. All
 * the work happens in PrepareRequirements, so ProcessSubStep stays empty. A missing jobs panel
 * logs an error and ends the parent step.
 */
using UnityEngine;

namespace Scripts.Tutorial
{
	public class TutorialStepJobsSub2 : BaseTutorialSubStep
	{
		private global::Scripts.UI.Panels.Jobs.JobsPanel panel;

		public TutorialStepJobsSub2()
			: base()
		{
		}

		public override void PrepareRequirements()
		{
			TutorialManager.CheckToSendTutorialEvent("tutorial_jobs_clicked");
			panel = ScreenController.Instance.GetExistPanel<global::Scripts.UI.Panels.Jobs.JobsPanel>();
			if (panel == null)
			{
				Logger.Log(LogMode.Error, LoggerLogType.Tutorial, new object[1]
				{
					"No JobsPanel panel"
				});
				mainStep.TutorialComplited();
			}
			else
			{
				global::Scripts.UI.Panels.Jobs.JobItemView completedJobSlot = panel.GetCompletedJobSlot();
				// When there is no completed slot, no tutorial panel is set up here, but
				// base.PrepareRequirements still runs.
				if (completedJobSlot != null)
				{
					TutorialPanel tutorialPanel = GetPanel();
					GameObject claimButton = completedJobSlot.GetClaimButton();
					Callbacks.EmptyCallback onButtonClick = delegate
					{
						completedJobSlot.ClickClaim();
						CompliteSubStep();
					};
					tutorialPanel.Init(claimButton, onButtonClick, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_JOBS_SUB2_TEXT));
				}
				base.PrepareRequirements();
			}
		}

		public override void ProcessSubStep()
		{
		}
	}
}
