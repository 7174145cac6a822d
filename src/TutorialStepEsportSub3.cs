/// <summary>
/// Shows one description message; continuing calls the base completion directly, with no other
/// effect.
/// </summary>
public class TutorialStepEsportSub3 : BaseTutorialSubStep
{
	public TutorialStepEsportSub3()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_ESPORT_SUB3_DESCRIPTION), base.CompliteSubStep, TutorialState.StateA);
	}
}
