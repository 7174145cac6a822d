/// <summary>
/// Shows one description message; continuing calls the base completion directly.
/// </summary>
public class TutorialStepEsport2Sub1_2 : BaseTutorialSubStep
{
	public TutorialStepEsport2Sub1_2()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT2_SUB1_2_DESCRIPTION), base.CompliteSubStep, TutorialState.StateA);
	}
}
