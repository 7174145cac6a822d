/// <summary>
/// Expects the RollPanel that the previous sub-step opened, and sends the one-time
/// levelroll_started event first. It points a top arrow at the reroll button with text, and tapping
/// the button completes the sub-step. If the panel is missing, the owning step ends instead.
/// </summary>
public class TutorialStep1Sub2 : BaseTutorialSubStep
{
    private RollPanel panel;

    public TutorialStep1Sub2() : base()
    {
    }

    public override void PrepareRequirements()
    {
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_levelroll_started);

        panel = ScreenController.Instance.GetExistPanel<RollPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No RollPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init
            (
                panel.RerollButton,
                CompliteSubStep,
                ArrowPosition.Top,
                TutorialState.StateB,
                true,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB2_TEXT)
            );
    }
}
