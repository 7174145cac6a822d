/*
 * Points at RollPanel's select-squad button. On tap, the player's selected characters are cleared
 * before the panel's own select-squad handler runs, and only then is the sub-step completed. A
 * missing RollPanel ends the owning step.
 */
using Scripts.Core.Types;
public class TutorialStep1Sub4 : BaseTutorialSubStep
{
    private RollPanel panel;

    public TutorialStep1Sub4() : base()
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

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        GetPanel().Init
            (
                panel.SelectSquadButton,
                () =>
                {
                    // Clearing first means the squad screen opens with no previously selected
                    // characters.
                    Singleton<PlayerData>.Instance.DataModel.SelectedCharacters.Clear();
                    panel.OnSelectSquadButtonClick();
                    CompliteSubStep();
                },
                ArrowPosition.Top,
                TutorialState.StateB
            );
    }
}
