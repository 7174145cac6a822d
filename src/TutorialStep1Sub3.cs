/// <summary>
/// Starts the scripted roll on RollPanel during preparation, before anything is highlighted, and
/// then records roll_clicked once. It then highlights the mode roll element with the extra
/// arguments false and 3.5f and shows text. A missing RollPanel ends the owning step.
/// </summary>
public class TutorialStep1Sub3 : BaseTutorialSubStep
{
    private RollPanel panel;

    public TutorialStep1Sub3() : base()
    {
    }

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<RollPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No RollPanel panel");
            mainStep.TutorialComplited();
            return;
        }
        panel.StartTutorialRoll();
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_roll_clicked);
        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init
            (
                panel.ModeRollElementView,
                CompliteSubStep,
                ArrowPosition.Top,
                TutorialState.StateA,
                false,
                3.5f,
                LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB3_TEXT)
            );
    }
}
