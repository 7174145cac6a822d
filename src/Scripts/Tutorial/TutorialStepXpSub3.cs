/*
 * Sends the XP-completed event and shows a text message. It marks the XP tutorial complete at
 * once, before the player dismisses the message.
 */
namespace Scripts.Tutorial
{
	public class TutorialStepXpSub3 : BaseTutorialSubStep
	{
		public TutorialStepXpSub3()
			: base()
		{
		}

		public override void ProcessSubStep()
		{
			TutorialManager.CheckToSendTutorialEvent("tutorial_xp_completed");
			GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_XP_SUB3_TEXT), base.CompliteSubStep, TutorialState.StateC);
			TutorialManager.CompleteXpTutorial();
		}
	}
}
