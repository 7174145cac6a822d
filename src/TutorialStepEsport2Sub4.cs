/// <summary>
/// Shows one localized message; continuing calls the base sub-step completion.
/// </summary>
public class TutorialStepEsport2Sub4 : BaseTutorialSubStep
{
	public TutorialStepEsport2Sub4()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB4_TEXT), base.CompliteSubStep, TutorialState.StateA);
	}
}
