/// <summary>
/// Shows a text-only message. Continuing runs the base completion and then sends the
/// tutorial_completed event.
/// </summary>
public class TutorialStep6Sub6 : BaseTutorialSubStep
{
	public TutorialStep6Sub6()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP6_SUB6_TEXT), CompliteSubStep, TutorialState.StateA);
	}

	public override void CompliteSubStep()
	{
		base.CompliteSubStep();
		TutorialManager.CheckToSendTutorialEvent("tutorial_completed");
	}
}
