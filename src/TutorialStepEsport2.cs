/// <summary>
/// Builds the second esport tutorial from ten sub-steps: Sub0, Sub1, Sub1_1, Sub1_2, then Sub2 to
/// Sub7. Sub0 and Sub1 may jump ahead to a later sub-step by its type. The TutorialComplited
/// override is empty.
/// </summary>
public class TutorialStepEsport2 : BaseTutorialStep
{
	public TutorialStepEsport2()
		: base()
	{
		base.SubSteps.Add(new TutorialStepEsport2Sub0());
		base.SubSteps.Add(new TutorialStepEsport2Sub1());
		base.SubSteps.Add(new TutorialStepEsport2Sub1_1());
		base.SubSteps.Add(new TutorialStepEsport2Sub1_2());
		base.SubSteps.Add(new TutorialStepEsport2Sub2());
		base.SubSteps.Add(new TutorialStepEsport2Sub3());
		base.SubSteps.Add(new TutorialStepEsport2Sub4());
		base.SubSteps.Add(new TutorialStepEsport2Sub5());
		base.SubSteps.Add(new TutorialStepEsport2Sub6());
		base.SubSteps.Add(new TutorialStepEsport2Sub7());
	}

	public override void TutorialComplited()
	{
	}
}
