/*
 * Runs the roll screen for a level, which has three reels: difficulty, game mode and loot. Init
 * has to supply the LevelSetup before Start runs, because Start uses the level name to load the
 * saved roll, builds a LevelRollModel from it, labels the reel items, shows the current values and
 * locks items that fail level restrictions. The roll button goes through
 * InventoryManager.RollOnLevel, and only its callback starts the Roll coroutine. That coroutine
 * spins the reels one after another and stops each one on the model's value. SetButtonsInteraction
 * decides between the first-roll button and the priced re-roll button, and squad selection hands
 * the level and model on to SelectSquadPanel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Services.LevelRestrictions;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RollPanel : BasePanel
{
    [SerializeField] private AudioClip roolSound;
    [SerializeField] private AudioClip roolStop;
    [SerializeField] private TextMeshProUGUI reRollPriceText;
    [SerializeField] private RollElementView difficultyRollElementView;
    [SerializeField] private RollElementView modeRollElementView;
    [SerializeField] private RollElementView lootRollElementView;
    [SerializeField] private Button backButtonToMenu;
    [SerializeField] private Button firstRollButton;
    [SerializeField] private Button reRollButton;
    [SerializeField] private Button armRollButton;
    [SerializeField] private Animator armAnimation;
    [SerializeField] private Button startSelectSquadButton;
    [SerializeField] private GameObject debugButtons;
    [SerializeField] private Animator animator;
    public GameObject DifficultyRollElementView => difficultyRollElementView.gameObject;
    public GameObject ModeRollElementView => modeRollElementView.gameObject;
    public GameObject LootRollElementView => lootRollElementView.gameObject;

    public GameObject RerollButton => reRollButton.gameObject;
    public GameObject SelectSquadButton => startSelectSquadButton.gameObject;

    /// <summary>
    /// Holds the current difficulty, objective and loot roll. Start replaces it with the saved
    /// values, and the roll, tutorial and debug handlers all change it.
    /// </summary>
    LevelRollModel levelRollModel;
    LevelSetup levelSetup;

    /// <summary>
    /// These three maps link each option to the reel item that shows it, and they are used only to
    /// set lock images. PassRestriction refills them.
    /// </summary>
    private readonly Dictionary<GameDifficulty, RollItemElementView> difficultyRestrictionMap = new Dictionary<GameDifficulty, RollItemElementView>();
    private readonly Dictionary<GameObjective, RollItemElementView> objectiveRestrictionMap = new Dictionary<GameObjective, RollItemElementView>();
    /// <summary>
    /// Keyed by each loot roll's Name from settings, because loot restrictions are checked by id
    /// string and not by enum.
    /// </summary>
    private readonly Dictionary<string, RollItemElementView> lootQualityRestrictionMap = new Dictionary<string, RollItemElementView>();

    public void Init(LevelSetup _levelSetup)
    {
        levelSetup = _levelSetup;
    }

    /// <summary>
    /// levelSetup must already be set through Init here, or the Name lookup below fails.
    /// </summary>
    void Start()
    {
        debugButtons.SetActive(PublicVariables.ShowDebugButtons);

        var savedData = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);
        levelRollModel = new LevelRollModel(savedData.Difficulty, savedData.GameObjective, savedData.Loot);
        LocalizeElements();
        UpdateElements();
        SetButtonsInteraction(true);
        PassRestriction();
    }

    /// <summary>
    /// Marks with a lock image every reel item the player has not unlocked. The maps are cleared
    /// first so that running this again does not throw on duplicate keys from Add.
    /// </summary>
    private void PassRestriction()
    {
        difficultyRestrictionMap.Clear();
        objectiveRestrictionMap.Clear();
        lootQualityRestrictionMap.Clear();

        // Enum values are tied to fixed reel positions: Easy is 0, Normal 1, Hard 2 and Nightmare
        // 3. Roll and UpdateElements cast the enum to int to pick an item, so the reel's item
        // order must match this mapping.
        difficultyRestrictionMap.Add(GameDifficulty.Easy, difficultyRollElementView.GetItemElementByIndex(0));
        difficultyRestrictionMap.Add(GameDifficulty.Normal, difficultyRollElementView.GetItemElementByIndex(1));
        difficultyRestrictionMap.Add(GameDifficulty.Hard, difficultyRollElementView.GetItemElementByIndex(2));
        difficultyRestrictionMap.Add(GameDifficulty.Nightmare, difficultyRollElementView.GetItemElementByIndex(3));

        objectiveRestrictionMap.Add(GameObjective.Payday, modeRollElementView.GetItemElementByIndex(0));
        objectiveRestrictionMap.Add(GameObjective.Survival, modeRollElementView.GetItemElementByIndex(1));
        objectiveRestrictionMap.Add(GameObjective.Battle, modeRollElementView.GetItemElementByIndex(2));
        objectiveRestrictionMap.Add(GameObjective.Boss, modeRollElementView.GetItemElementByIndex(3));

        // The loot reel's item i stands for settings roll i. Unlike LocalizeElements, this loop
        // does not check for a null item.
        for (int i = 0; i < Singleton<SettingsProvider>.Instance.RollLoot.Rolls.Length; i++)
        {
            RollItemElementView itemElement = lootRollElementView.GetItemElementByIndex(i);
            lootQualityRestrictionMap.Add(Singleton<SettingsProvider>.Instance.RollLoot.Rolls[i].Name, itemElement);
        }

        foreach (KeyValuePair<GameDifficulty, RollItemElementView> pair in difficultyRestrictionMap)
        {
            bool result = BaseRestriction.PassRestriction(RestrictionType.RollLootDifficult, pair.Key);
            // The lock image shows when the restriction is not passed.
            pair.Value.SetLockImage(!result);
        }

        foreach (KeyValuePair<GameObjective, RollItemElementView> pair in objectiveRestrictionMap)
        {
            bool result = BaseRestriction.PassRestriction(RestrictionType.RollLootGameMode, pair.Key);
            pair.Value.SetLockImage(!result);
        }

        foreach (var pair in lootQualityRestrictionMap)
        {
            bool result = BaseRestriction.PassIdRestriction(RestrictionType.LootQuality, pair.Key);
            pair.Value.SetLockImage(!result);
        }
    }

    /// <summary>
    /// Sets the display names on the reel items. Difficulty and mode use the same index mapping as
    /// PassRestriction, and loot items get each settings roll's FullName. A loot position with no
    /// reel item is skipped.
    /// </summary>
    private void LocalizeElements()
    {
        difficultyRollElementView.GetItemElementByIndex(0).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Easy);
        difficultyRollElementView.GetItemElementByIndex(1).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Normal);
        difficultyRollElementView.GetItemElementByIndex(2).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Hard);
        difficultyRollElementView.GetItemElementByIndex(3).ItemName = LevelRollModel.GetDifficaltyName(GameDifficulty.Nightmare);

        modeRollElementView.GetItemElementByIndex(0).ItemName = LevelRollModel.GetModeName(GameObjective.Payday);
        modeRollElementView.GetItemElementByIndex(1).ItemName = LevelRollModel.GetModeName(GameObjective.Survival);
        modeRollElementView.GetItemElementByIndex(2).ItemName = LevelRollModel.GetModeName(GameObjective.Battle);
        modeRollElementView.GetItemElementByIndex(3).ItemName = LevelRollModel.GetModeName(GameObjective.Boss);

        for (int i = 0; i < Singleton<SettingsProvider>.Instance.RollLoot.Rolls.Length; i++)
        {
            RollItemElementView itemElement = lootRollElementView.GetItemElementByIndex(i);
            if (itemElement != null)
            {
                itemElement.ItemName = Singleton<SettingsProvider>.Instance.RollLoot.Rolls[i].FullName;
            }
        }
    }

    public void OnCloseButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        Close();
    }

    public void OnSelectSquadButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // Hands the level and the rolled model on to the squad screen.
        var selectSquadPanel = ScreenController.Instance.Show<SelectSquadPanel>(true);
        selectSquadPanel.Init(levelSetup, levelRollModel);
    }

    public void OnRollButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();

        // The reels spin only after RollOnLevel invokes this callback, so nothing animates if the
        // callback never fires. Roll reads levelRollModel as it stands when the coroutine runs.
        InventoryManager.RollOnLevel(levelSetup.Name, levelRollModel, () =>
        {
            StartCoroutine(Roll());
        });
    }

    /// <summary>
    /// Plays the spin animation for the values already held in levelRollModel. It disables the
    /// buttons, starts the three reels ROLL_START_DIFF_TIME apart, and lets them spin for a random
    /// time between START_ROLL_CHANGE_TIME and END_ROLL_CHANGE_TIME. It then stops each reel in
    /// turn, waiting on each StopRoll. At the end it turns the buttons back on.
    /// </summary>
    IEnumerator Roll(bool tutorialRoll = false)
    {
        armAnimation.SetTrigger("ArmPress");
        SetButtonsInteraction(false);

        int gameDifficultyId = (int)levelRollModel.GameDifficult;
        int gameObjectiveId = (int)levelRollModel.GameObjective;
        // Clears the lock image on the difficulty and mode items the reels will land on, so the
        // result never shows as locked. The loot item is not cleared.
        ForceDisableLock(gameDifficultyId, gameObjectiveId);

        // Each reel has its own looping sound handle, so each sound can stop when its reel stops.
        var rollSound = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        difficultyRollElementView.StartRoll();

        yield return new WaitForSeconds(PublicVariables.ROLL_START_DIFF_TIME);

        var rollSound2 = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        modeRollElementView.StartRoll();

        yield return new WaitForSeconds(PublicVariables.ROLL_START_DIFF_TIME);

        var rollSound3 = SoundsPlayer.Instance.PlaySoundLoop(roolSound);
        lootRollElementView.StartRoll();

        yield return new WaitForSeconds(Random.Range(PublicVariables.START_ROLL_CHANGE_TIME, PublicVariables.END_ROLL_CHANGE_TIME));

        // The difficulty id was captured at the start, while the objective and loot ID are read
        // from the model again at the moment each reel stops.
        yield return difficultyRollElementView.StopRoll(gameDifficultyId);
        SoundsPlayer.Instance.StopPlay(rollSound);
        SoundsPlayer.Instance.PlaySound(roolStop);

        yield return modeRollElementView.StopRoll((int)levelRollModel.GameObjective);
        SoundsPlayer.Instance.StopPlay(rollSound2);
        SoundsPlayer.Instance.PlaySound(roolStop);

        yield return lootRollElementView.StopRoll(levelRollModel.GameRoll.ID);
        SoundsPlayer.Instance.StopPlay(rollSound3);
        SoundsPlayer.Instance.PlaySound(roolStop);

        if (levelRollModel.GameDifficult == GameDifficulty.Nightmare ||
            levelRollModel.GameObjective == GameObjective.Boss)
        {
            // Nightmare difficulty or a Boss objective triggers the panel's shake animation.
            animator.SetTrigger("Shake");
        }

        // Passing tutorialRoll lets a tutorial roll skip the first-roll branch, even when nothing
        // is saved yet.
        SetButtonsInteraction(true, tutorialRoll);

    }

    /// <summary>
    /// Sets the model to the tutorial values and spins the reels without calling RollOnLevel, so no
    /// roll is charged or saved here.
    /// </summary>
    public void StartTutorialRoll()
    {
        levelRollModel.SetTutorialLevel();

        StartCoroutine(Roll(true));
    }

    private void ForceDisableLock(int gameDifficultyId, int gameObjectiveId)
    {
        difficultyRollElementView.GetItemElementByIndex(gameDifficultyId).SetLockImage(false);
        modeRollElementView.GetItemElementByIndex(gameObjectiveId).SetLockImage(false);
    }

    /// <summary>
    /// Enables or disables the controls. Which roll button appears depends on the saved roll data
    /// for the level. When the level has no saved roll and this is not a tutorial roll, the
    /// first-roll button is shown and squad selection stays disabled whatever _state is. Otherwise
    /// the re-roll button is shown with its current price, and both it and squad selection follow
    /// _state. Example: with no saved roll, after a tutorial roll this takes the second branch and
    /// enables squad selection.
    /// </summary>
    void SetButtonsInteraction(bool _state, bool tutorialRoll = false)
    {
        var savedData = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);
        if (!tutorialRoll && savedData.Count == 0)
        {
            firstRollButton.gameObject.SetActive(true);
            reRollButton.gameObject.SetActive(false);

            // The grayscale flag passed here matches each button's interactable value: true shows
            // the button in color.
            UIMaterialController.SetGrayscaleMaterial(_state, firstRollButton.gameObject, true);
            UIMaterialController.SetGrayscaleMaterial(false, startSelectSquadButton.gameObject, true);


            firstRollButton.interactable = _state;
            startSelectSquadButton.interactable = false;
        }
        else
        {
            firstRollButton.gameObject.SetActive(false);
            reRollPriceText.text = InventoryManager.GetRollPrice(levelSetup.Name).ToString();
            reRollButton.gameObject.SetActive(true);

            reRollButton.interactable = _state;
            startSelectSquadButton.interactable = _state;

            // A null material restores the button's default look, and the grayscale material marks
            // it as disabled.
            reRollButton.image.material = _state ? null : UIMaterialController.GrayscaleMaterial;

            UIMaterialController.SetGrayscaleMaterial(_state, startSelectSquadButton.gameObject, true);
        }

        armRollButton.interactable = _state;
        backButtonToMenu.interactable = _state;
    }

    /// <summary>
    /// This and the two handlers below change the model directly, without RollOnLevel or any
    /// animation, and then redraw the reels.
    /// </summary>
    public void OnUpdateDifficulty()
    {
        levelRollModel.AddDifficulty();
        UpdateElements();
    }

    public void OnUpdateObjective()
    {
        levelRollModel.AddObjective();
        UpdateElements();
    }

    public void OnUpdateLoot()
    {
        levelRollModel.GetRandomLoot();
        UpdateElements();
    }

    /// <summary>
    /// Puts each reel on the model's current value and passes along whether the level already has a
    /// saved roll.
    /// </summary>
    void UpdateElements()
    {
        var savedData = InventoryManager.GetCurrentRollDataForLevel(levelSetup.Name);
        var hasSave = savedData.Count > 0;
        difficultyRollElementView.SetCurrentElementId((int)levelRollModel.GameDifficult, hasSave);
        modeRollElementView.SetCurrentElementId((int)levelRollModel.GameObjective, hasSave);
        lootRollElementView.SetCurrentElementId(levelRollModel.GameRoll.ID, hasSave);
    }
}
