/// <summary>
/// Builds the first esport tutorial from six sub-steps, in order Sub1 to Sub6. Sub1 can jump ahead
/// to Sub4 by type. Completion does nothing here.
/// </summary>
public class TutorialStepEsport : BaseTutorialStep
{
	public TutorialStepEsport()
		: base()
	{
		base.SubSteps.Add(new TutorialStepEsportSub1());
		base.SubSteps.Add(new TutorialStepEsportSub2());
		base.SubSteps.Add(new TutorialStepEsportSub3());
		base.SubSteps.Add(new TutorialStepEsportSub4());
		base.SubSteps.Add(new TutorialStepEsportSub5());
		base.SubSteps.Add(new TutorialStepEsportSub6());
	}

	public override void TutorialComplited()
	{
	}
}
