/// <summary>
/// Builds the store tutorial from two sub-steps; completion starts the next available tutorial.
/// </summary>
public class TutorialStepStore : BaseTutorialStep
{
	public TutorialStepStore()
		: base()
	{
		base.SubSteps.Add(new TutorialStepStoreSub1());
		base.SubSteps.Add(new TutorialStepStoreSub2());
	}

	public override void TutorialComplited()
	{
		TutorialManager.StartAvailableTutorial();
	}
}
