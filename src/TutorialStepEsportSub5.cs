/// <summary>
/// Shows one message with a null callback; nothing in this sub-step completes it.
/// </summary>
public class TutorialStepEsportSub5 : BaseTutorialSubStep
{
	public TutorialStepEsportSub5()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB5_TEXT), null, TutorialState.StateA);
	}
}
