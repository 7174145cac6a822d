/// <summary>
/// Opens the tutorial: it sends the one-time tutorial_started event before the base preparation,
/// closes every panel and shows the intro text. Tapping anywhere on that text completes the
/// sub-step.
/// </summary>
public class TutorialStep1Sub0 : BaseTutorialSubStep
{
    public TutorialStep1Sub0() : base()
    {
    }

    public override void PrepareRequirements()
    {
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_started);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        ScreenController.Instance.CloseAll();

        TutorialPanel tutorialPanel = GetPanel();

        tutorialPanel.Init(LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB0_TEXT), CompliteSubStep, TutorialState.StateA);
    }
}
