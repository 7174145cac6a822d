/// <summary>
/// Shows a description message. Continuing closes every open screen before the base completion
/// runs.
/// </summary>
public class TutorialStepStoreSub1 : BaseTutorialSubStep
{
	public TutorialStepStoreSub1()
		: base()
	{
	}

	public override void ProcessSubStep()
	{
		GetPanel().Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP_STORE_SUB1_DESCRIPTION), CompliteSubStep, TutorialState.StateA);
	}

	public override void CompliteSubStep()
	{
		ScreenController.Instance.CloseAll();
		base.CompliteSubStep();
	}
}
