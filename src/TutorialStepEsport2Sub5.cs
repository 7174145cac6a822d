/// <summary>
/// Shows one localized message; continuing calls the base sub-step completion.
/// </summary>
public class TutorialStepEsport2Sub5 : BaseTutorialSubStep
{
	public TutorialStepEsport2Sub5()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB5_TEXT), base.CompliteSubStep, TutorialState.StateA);
	}
}
