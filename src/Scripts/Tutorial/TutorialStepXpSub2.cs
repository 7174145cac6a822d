/*
 * Shows a text message. Continuing runs the base completion first and then sends the
 * tutorial_completed event.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepXpSub2 : BaseTutorialSubStep
	{
		public TutorialStepXpSub2()
			: base()
		{
		}

		public override void ProcessSubStep()
		{
			GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_XP_SUB2_TEXT), CompliteSubStep, TutorialState.StateC);
		}

		public override void CompliteSubStep()
		{
			base.CompliteSubStep();
			TutorialManager.CheckToSendTutorialEvent("tutorial_completed");
		}
	}
}
