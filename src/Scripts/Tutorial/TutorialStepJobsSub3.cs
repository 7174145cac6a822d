/*
 * Shows a text-only message. Continuing completes the sub-step, then sends the jobs-completed
 * event and marks the jobs tutorial done in TutorialManager, in that order.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepJobsSub3 : BaseTutorialSubStep
	{
		public TutorialStepJobsSub3()
			: base()
		{
		}

		public override void ProcessSubStep()
		{
			TutorialManager.CheckToSendTutorialEvent("tutorial_jobs_claimed");
			GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_JOBS_SUB3_TEXT), CompliteSubStep, TutorialState.StateA);
		}

		public override void CompliteSubStep()
		{
			base.CompliteSubStep();
			TutorialManager.CheckToSendTutorialEvent("tutorial_jobs_completed");
			TutorialManager.CompleteJobsTutorial();
		}
	}
}
