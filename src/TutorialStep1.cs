/// <summary>
/// The first main tutorial step: it runs ten sub-steps in order, Sub0 to Sub9. After the base
/// completion it starts TutorialStep2 through the manager, so the main steps chain without a call
/// to ContinueTutorial.
/// </summary>
public class TutorialStep1 : BaseTutorialStep
{
    public TutorialStep1()
    {
        SubSteps.Add(new TutorialStep1Sub0());
        SubSteps.Add(new TutorialStep1Sub1());
        SubSteps.Add(new TutorialStep1Sub2());
        SubSteps.Add(new TutorialStep1Sub3());
        SubSteps.Add(new TutorialStep1Sub4());
        SubSteps.Add(new TutorialStep1Sub5());
        SubSteps.Add(new TutorialStep1Sub6());
        SubSteps.Add(new TutorialStep1Sub7());
        SubSteps.Add(new TutorialStep1Sub8());
        SubSteps.Add(new TutorialStep1Sub9());
    }

    public override void TutorialComplited()
    {
        base.TutorialComplited();
        TutorialManager.StartTutorial(new TutorialStep2());
    }
}
