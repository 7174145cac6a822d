/// <summary>
/// Works on SelectSquadBonusPanel. It sends the one-time squad_filled and squadbonus_clicked
/// events, then highlights the panel's first bonus with text. Tapping it runs that bonus's click
/// handler, so it is actually selected, and then completes the sub-step. A missing panel ends the
/// owning step.
/// </summary>
public class TutorialStep1Sub8 : BaseTutorialSubStep
{
    private SelectSquadBonusPanel panel;

    public TutorialStep1Sub8() : base()
    {
    }

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectSquadBonusPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadBonusPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_squad_filled);
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_squadbonus_clicked);
        GetPanel().Init
            (
                panel.GetFirstBonus.gameObject,
                () =>
                {
                    panel.GetFirstBonus.OnSquadBonusMatchClicked();
                    CompliteSubStep();
                },
                ArrowPosition.Top,
                TutorialState.StateA,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB8_TEXT)
            );
    }
}
