/*
 * Prepares the squad screen with three fixed characters, looked up by id, and the last selected
 * squad bonus match. It sends three one-time events and points at the fourth squad slot. Tapping
 * that slot opens the member change for slot index 3 with GOAT rarity and completes the sub-step.
 * A missing SelectSquadPanel ends the owning step.
 */
using Scripts.Core.Types;
using System.Collections.Generic;

public class TutorialStep1Sub5 : BaseTutorialSubStep
{
    private SelectSquadPanel panel;

    public TutorialStep1Sub5() : base()
    {
    }

    public override void PrepareRequirements()
    {
        panel = ScreenController.Instance.GetExistPanel<SelectSquadPanel>();
        if (panel == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Tutorial, "No SelectSquadPanel panel");
            mainStep.TutorialComplited();
            return;
        }

        // so far the experience showed that from the beggining it's better to show all 3 available characters from the very beggining
        List<CharacterModel> models = new List<CharacterModel>
        {
            Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("AARAV_BARISTA"),
            Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("RYAN_MIDDLEAGED"),
            Singleton<PlayerData>.Instance.DataModel.Characters.GetCharacterById("SECURITYGUARD"),
        };

        // The bonus is passed together with the models, so the panel keeps the squad bonus that
        // was chosen last time.
        string lastSelectedBonus = InventoryManager.GetLastSelectedSquadBonusMatchId();
        panel.SetModels(models, lastSelectedBonus);

        base.PrepareRequirements();
    }

    public override void ProcessSubStep()
    {
        // These three events mark the end of the level roll and the start of squad selection, and
        // each is sent only on its first run.
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_roll_next_clicked);
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_levelroll_ended);
        TutorialManager.CheckToSendTutorialEvent(TutorialManager.tutorial_squadselect_started);

        GetPanel().Init
            (
                panel.Character4,
                () =>
                {
                    // Index 3 is the fourth slot, matching the highlighted Character4.
                    panel.OnChangeSquadMemberTutorial(3, ActorRarity.GOAT);
                    CompliteSubStep();
                },
                ArrowPosition.Top,
                TutorialState.StateA,
                placeHolderText: LocalizationProvider.GetString(StringKey.TUTORIAL_STEP1_SUB5_TEXT)
            );
    }
}
