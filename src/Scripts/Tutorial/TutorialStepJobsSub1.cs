/*
 * First jobs sub-step: scrolls the existing city map to the jobs building and points the tutorial
 * arrow at it. Clicking the target opens jobs through the city map and completes the sub-step. If
 * no city map panel exists, it logs an error and ends the whole parent step instead, and
 * base.PrepareRequirements is skipped.
 */
using UnityEngine;

namespace Scripts.Tutorial
{
	public class TutorialStepJobsSub1 : BaseTutorialSubStep
	{
		private CityMapPanel cityMap;

		public TutorialStepJobsSub1()
			: base()
		{
		}

		public override void PrepareRequirements()
		{
			cityMap = ScreenController.Instance.GetExistPanel<CityMapPanel>();
			if (cityMap == null)
			{
				Logger.Log(LogMode.Error, LoggerLogType.Tutorial, new object[1]
				{
					"No city map panel"
				});
				mainStep.TutorialComplited();
			}
			else
			{
				cityMap.MoveToTarget(cityMap.JobsRect);
				base.PrepareRequirements();
			}
		}

		public override void ProcessSubStep()
		{
			TutorialManager.CheckToSendTutorialEvent("tutorial_jobs_started");
			TutorialPanel panel = GetPanel();
			Callbacks.EmptyCallback onButtonClick = delegate
			{
				cityMap.OnJobsButtonClicked();
				CompliteSubStep();
			};
			panel.Init(cityMap.JobsRect.gameObject, onButtonClick, ArrowPosition.Top, TutorialState.StateA, true, 0.2f, LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_JOBS_SUB1_TEXT));
		}
	}
}
