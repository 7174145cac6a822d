/// <summary>
/// Shows one message with a null callback; nothing in this sub-step completes it.
/// </summary>
public class TutorialStepEsportSub6 : BaseTutorialSubStep
{
	public TutorialStepEsportSub6()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB6_TEXT), null, TutorialState.StateA);
	}
}
