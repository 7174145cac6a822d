/*
 * Runs the squad selection screen shown before a battle, from picking members and a squad bonus to
 * launching the battle scene. Init stores the level setup and roll, wires each card's callbacks,
 * prunes the stored last selection of dead and e-sports-used characters, then loads it through
 * SetModels. Every slot or bonus change goes through RefreshLastSelected, which recomputes the
 * compatible bonuses, resolves selectedSuqadBonus and persists the selection, followed by UpdateUI
 * to redraw the cards and the bonus element. OnGoToBattle validates the squad, resolves difficulty
 * and objective settings, builds the game mode settings, saves, starts the async scene load and
 * posts analytics, while StartTutorialBattle does the same with a fixed tutorial difficulty.
 */
using Scripts.Core.Types;
using Scripts.Services.Achievements;
using Scripts.Services.Achievements.Events;
using Scripts.Services.AppsFlyer;
using System;
using System.Collections;
using System.Collections.Generic;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class SelectSquadPanel : BasePanel
{
    /// <summary>
    /// Character1 to Character4 read fixed card slots 0 to 3, so the getters throw
    /// IndexOutOfRangeException if the serialized array holds fewer than four cards.
    /// </summary>
    public GameObject Character1
    {
        get
        {
            return selectCharacterCardItem[0].gameObject;
        }
    }

    public GameObject Character2
    {
        get
        {
            return selectCharacterCardItem[1].gameObject;
        }
    }
    public GameObject Character3
    {
        get
        {
            return selectCharacterCardItem[2].gameObject;
        }
    }
    public GameObject Character4
    {
        get
        {
            return selectCharacterCardItem[3].gameObject;
        }
    }

    public SelectSquadBonusElement SelectSquadBonus
    {
        get
        {
            return selectSquadBonusElement;
        }
    }

    public GameObject StartGameButtonGO
    {
        get
        {
            return startGameButton.gameObject;
        }
    }

    /// <summary>
    /// Card slots in display order; in UpdateUI card i shows selectedCharacters[i].
    /// </summary>
    [SerializeField]
    private SelectCharacterCardItem[] selectCharacterCardItem;    

    [SerializeField]
    private Button startGameButton;

    [SerializeField]
    private SelectSquadBonusElement selectSquadBonusElement;

    [SerializeField]
    private GridLayoutGroup characterGrid;

    /// <summary>
    /// Slot-ordered squad that may hold null entries and may be shorter than the card array, so
    /// readers either filter it through GetSelectedListCharacters or check Count and null per
    /// index.
    /// </summary>
    private List<CharacterModel> selectedCharacters = new List<CharacterModel>();

    /// <summary>
    /// Bonuses compatible with the current squad, recomputed by RefreshLastSelected before
    /// selectedSuqadBonus is resolved from them.
    /// </summary>
    private List<SquadBonusMatchModel> matchedSquadBonus;

    /// <summary>
    /// Set only inside FindSelectedSquadBonusMatchByID; null when no bonus is compatible, which
    /// makes the analytics report "none".
    /// </summary>
    private SquadBonusMatchModel selectedSuqadBonus;

    private LevelSetup levelSetup;

    private LevelRollModel levelRollModel;

    /// <summary>
    /// Re-evaluated every frame, so the start button's grayscale follows deaths or death-ticket
    /// restores without any explicit refresh call.
    /// </summary>
    private void Update()
    {
        bool canStartBattle = CheckCanStartBattle();

        UIMaterialController.SetGrayscaleMaterial(canStartBattle, startGameButton.gameObject, true);
    }

    public void OnBackButton()
    {
        Close();
        SoundsPlayer.Instance.OnButtonClick();
    }

    /// <summary>
    /// Both fields must be set here before OnGoToBattle reads them, and pruning runs before the
    /// stored selection is read so it never reloads dead or e-sports-used actors.
    /// </summary>
    public void Init(LevelSetup _levelSetup, LevelRollModel _levelRollModel)
    {
        this.levelSetup = _levelSetup;
        this.levelRollModel = _levelRollModel;
        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            SelectCharacterCardItem cardItem = selectCharacterCardItem[i];
            cardItem.InitElement(this.OnChangeSquadMember, this.OnUseDeathTicket, null);
        }
        InventoryManager.RemoveDeadActorsFromLastSelectedCharacter();
        InventoryManager.RemoveActorsFromLastSelectedCharacter(Singleton<PlayerData>.Instance.DataModel.ESports.GetUsedCharacters());
        List<CharacterModel> myLastSelectedCharacters = InventoryManager.GetLastSelectedCharacters();
        string squadBonusMatchId = InventoryManager.GetLastSelectedSquadBonusMatchId();
        // The stored bonus id survives only if it is still compatible with the pruned squad;
        // otherwise the first compatible bonus is chosen.
        SetModels(myLastSelectedCharacters, squadBonusMatchId);
    }

    /// <summary>
    /// The first check counts non-null members only; once it passes, a false CheckCanStartBattle
    /// can only mean a dead member, which is why the second popup uses the dead-squad message.
    /// </summary>
    public void OnGoToBattle()
    {
        SoundsPlayer.Instance.OnButtonClick();

        List<CharacterModel> trueSelectedCharacters = GetSelectedListCharacters(selectedCharacters);
        if (trueSelectedCharacters.Count < PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT)
        {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.SQUAD_FAIL_CONFIRM_TITLE), LocalizationProvider.GetString(StringKey.SQUADIES_MIN_ACTOR, PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT));
            return;
        }
        if (!CheckCanStartBattle())
        {
            MainController.ShowConfirmPopup(StringKey.SQUAD_FAIL_CONFIRM_TITLE, StringKey.SQUADIES_DEAD);
            return;
        }

        List<ActorModel> battleActorModels = InventoryManager.GetActorModels(trueSelectedCharacters);

        // The difficulty is looked up by the enum's name; a missing difficulty or objective setup
        // logs and returns before anything is saved or loaded.
        DifficultySetup difficulty = Singleton<SettingsProvider>.Instance.Difficulties.GetByName(this.levelRollModel.GameDifficult.ToString());
        if(difficulty == null)
        {
            Logger.LogError(new object[]
            {
                "no difficuty setup"
            });

            return;
        }

        GameObjectiveSetup objective = Singleton<SettingsProvider>.Instance.GameObjectivesCollection.GameObjectives.Find((GameObjectiveSetup setup) =>
        {
            return setup.Type == this.levelRollModel.GameObjective;
        });
        if (objective == null)
        {
            Logger.LogError(new object[]
            {
                "no gameObjectiveSetup"
            });

            return;
        }


        // The game mode settings are assigned and saved before the coroutine starts, so they are
        // in place when the battle scene begins loading.
        GameFlowManager.LoadGameplay();

        MainController.Instance.gameModeSettings = new SimpleGameModeSetting(difficulty, battleActorModels, selectedSuqadBonus, levelSetup, levelRollModel);
        InventoryManager.StoreSelectedSquaddies(battleActorModels);
        InventoryManager.SaveAll();

        StartCoroutine(StartLoadingBattle("GameScene"));

        EventsSystem.ProccessEvent(new RoundStartStatisticEvent()
        {
            difficulty = this.levelRollModel.GameDifficult,
            eventType = SystemEventType.Global,
            lootModelId = this.levelRollModel.GameRoll.ID,
            objective = this.levelRollModel.GameObjective,
            startBonues = this.selectedSuqadBonus
        });

        int timeInMenu = (int)MainController.Instance.TimeInMenu;
        string difficultyString = this.levelRollModel.GameDifficult.ToString();
        string locationString = this.levelSetup.Name;
        string gameModeString = this.levelRollModel.GameObjective.ToString();
        string lootQualityString = this.levelRollModel.GameRoll.Name;
        // Reroll count is the number of roll entries stored for this level's name.
        int rerollInt = InventoryManager.GetCurrentRollDataForLevel(this.levelSetup.Name).Count;
        string squadBonusString = this.selectedSuqadBonus != null ? this.selectedSuqadBonus.ID : "none";
        float squadPowerFloat = SquadCalc.CalculateActorsPower(battleActorModels, this.selectedSuqadBonus);

        AppsFlyerService.GameSessionStart(timeInMenu, difficultyString, locationString, gameModeString, lootQualityString,
            rerollInt, squadBonusString, squadPowerFloat);

        // The same values sent to AppsFlyer are posted as a PlayFab custom event; both callbacks
        // only log.
        string gaEventName = "game_session_start";
        Dictionary<string, object> gaEventParams = new Dictionary<string, object>()
        {
            {"TimeInMenu", timeInMenu},
            {"Difficulty", difficultyString},
            {"Location", locationString},
            {"GameMode", gameModeString},
            {"LootQuality", lootQualityString},
            {"Reroll", rerollInt},
            {"SquadBonus", squadBonusString},
            {"SquadPower", squadPowerFloat}
        };

        PlayfabWrapper.PostCustomEvent(gaEventName, gaEventParams, delegate (WriteEventResponse data)
        {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, new object[]
            {
                "posted"
            });
        }, delegate (PlayFab.PlayFabError error)
        {
            Logger.Log(LogMode.Error, LoggerLogType.GA, new object[]
            {
                "post error ",
                error.ErrorMessage
            });
        });

        MainController.Instance.GameLevelStarted();
    }

    /// <summary>
    /// Shows the battle panel first and raises BattleSceneIsLoading for the duration of the async
    /// load; Single mode replaces the currently loaded scenes.
    /// </summary>
    private IEnumerator StartLoadingBattle(string sceneName)
    {
        ScreenController.Instance.Show<BattlePanel>();

        SceneLoader.BattleSceneIsLoading = true;

        yield return SceneLoader.LoadSceneAsync(sceneName, LoadSceneMode.Single);

        SceneLoader.BattleSceneIsLoading = false;
    }

    /// <summary>
    /// Tutorial path skips the count, dead-member and settings-lookup checks, overwrites levelSetup
    /// and levelRollModel with tutorial values, and builds a difficulty with no AI and a 1x1 map.
    /// </summary>
    public void StartTutorialBattle()
    {
        List<CharacterModel> trueSelectedCharacters = GetSelectedListCharacters(selectedCharacters);

        List<ActorModel> battleActorModels = InventoryManager.GetActorModels(trueSelectedCharacters);

        levelSetup = MainController.Instance.TutorialLevelSetup;

        DifficultySetup difficulty = new DifficultySetup
        {
            Name = "Tutorial",
            LevelAICount = 0,
            MapSize = new Vector2(1.0f, 1.0f),
            GameObjectiveHorde = new Vector2(2, 2)
        };

        levelRollModel = new LevelRollModel
        {
            DifficultySettings = difficulty,
            GameObjective = GameObjective.Battle,
            GameDifficult = GameDifficulty.Easy
        };

        levelRollModel.DifficultySettings = difficulty;

        MainController.Instance.gameModeSettings = new SimpleGameModeSetting(difficulty, battleActorModels, selectedSuqadBonus, levelSetup, levelRollModel);
        InventoryManager.StoreSelectedSquaddies(battleActorModels);
        InventoryManager.SaveAll();

        StartCoroutine(StartLoadingBattle("TutorialGameScene"));
    }

    /// <summary>
    /// RefreshLastSelected runs on the incoming list before it is copied in, so bonuses match the
    /// new squad; the copy means later slot edits change only the panel's own list.
    /// </summary>
    public void SetModels(List<CharacterModel> _modelsToSet, string _squadBonusMatchId)
    {
        RefreshLastSelected(_modelsToSet, _squadBonusMatchId);
        selectedCharacters.Clear();
        selectedCharacters.AddRange(_modelsToSet);

        UpdateUI();
    }

    /// <summary>
    /// Picker candidates: characters that have a settings actor model, are not already in the squad
    /// and whose settings ID is not among the e-sports used characters.
    /// </summary>
    private List<CharacterModel> GetCharactersListCanBeUsed()
    {
        List<CharacterModel> result = new List<CharacterModel>();
        List<string> esportsUsedCharacters = Singleton<PlayerData>.Instance.DataModel.ESports.GetUsedCharacters();

        foreach (CharacterModel characterModel in Singleton<PlayerData>.Instance.DataModel.Characters.Characters)
        {
            if (characterModel.SettingsActorModel == null)
            {
                continue;
            }

            if (selectedCharacters.Contains(characterModel))
            {
                continue;
            }
            if(esportsUsedCharacters.Contains(characterModel.SettingsActorModel.ID))
            {
                continue;
            }

            result.Add(characterModel);
        }

        return result;
    }

    /// <summary>
    /// A memberId at or past Count appends, so choosing for slot 3 in a one-member squad places the
    /// model at index 1, not 3. The bonus is re-resolved from string.Empty, which falls back to the
    /// first compatible bonus unless one's ID equals it, and the result is saved locally.
    /// </summary>
    public void OnChangeSquadMember(int memberId)
    {
        SoundsPlayer.Instance.OnButtonClick();
        ScreenController.Instance.Show<ActorSelectPanel>().InitSelector(model =>
        {
            if (selectedCharacters.Count <= memberId)
            {
                selectedCharacters.Add(model);
                
            }
            else 
            {
                selectedCharacters[memberId] = model;
            }

            RefreshLastSelected(selectedCharacters, string.Empty);
            UpdateUI();
            Singleton<PlayerData>.Instance.SaveLocalData();
        }, this.GetCharactersListCanBeUsed(), GetSelectedListCharacters(selectedCharacters), true);
    }

    /// <summary>
    /// Same slot logic as OnChangeSquadMember but through the tutorial picker for a given rarity,
    /// with no click sound and no local save.
    /// </summary>
    public void OnChangeSquadMemberTutorial(int memberId, ActorRarity rarity)
    {
        ScreenController.Instance.Show<ActorSelectPanel>().PrepareTutorial(rarity, model =>
        {
            if (selectedCharacters.Count <= memberId)
            {
                selectedCharacters.Add(model);

            }
            else
            {
                selectedCharacters[memberId] = model;
            }

            RefreshLastSelected(selectedCharacters, string.Empty);
            UpdateUI();
        }, this.GetCharactersListCanBeUsed());
    }

    /// <summary>
    /// Keeps non-null members in slot order; a null list gives an empty result.
    /// </summary>
    private List<CharacterModel> GetSelectedListCharacters(List<CharacterModel> _selectedCharacters)
    {
        List<CharacterModel> result = new List<CharacterModel>();
        if (_selectedCharacters != null)
        {
            for (int i = 0; i < _selectedCharacters.Count; i++)
            {
                if (_selectedCharacters[i] != null)
                {
                    result.Add(_selectedCharacters[i]);
                }
            }
        }
        return result;
    }

    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    /// <summary>
    /// Cards past the end of the squad or on a null slot get a null model; isSelectInOtherBattle
    /// compares the character ID against the e-sports selection ids.
    /// </summary>
    private void UpdateUI()
    {
        List<string> squadAlreadySelectedInOtherEvent = Singleton<PlayerData>.Instance.DataModel.ESports.GetSelectedCharacters(false);

        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            CharacterCardItemModel model = null;
            if (selectedCharacters.Count > i && selectedCharacters[i] != null)
            {
                model = new CharacterCardItemModel
                {
                    characterModel = selectedCharacters[i],
                    isHighlighted = false,
                    isSelectInOtherBattle = squadAlreadySelectedInOtherEvent.Contains(selectedCharacters[i].ID)
                };
            }
            selectCharacterCardItem[i].InvalidateModel(model);
        }

        selectSquadBonusElement.Init(selectedSuqadBonus, matchedSquadBonus, OnSelectSquadBonusElement);
    }

    /// <summary>
    /// False for an empty list, any non-null dead member, or fewer non-null members than the
    /// minimum; for example [A, null, B] with a minimum of 3 counts 2 and returns false.
    /// </summary>
    private bool CheckCanStartBattle()
    {
        if (selectedCharacters.Count > 0)
        {
            int existedSlots = 0;

            for (int i = 0; i < selectedCharacters.Count; i++)
            {
                if (selectedCharacters[i] != null)
                {
                    existedSlots++;

                    if (selectedCharacters[i].IsDead())
                    {
                        return false;
                    }
                }
            }
            if (existedSlots < PublicVariables.MIN_ACTORS_GO_BATTLE_COUNT)
            {
                return false;
            }
            
            return true;
        }

        return false;
    }

    /// <summary>
    /// The chosen id passes through validation, so it becomes selectedSuqadBonus only if it is
    /// still in matchedSquadBonus.
    /// </summary>
    public void OnSelectSquadBonusElement(SquadBonusMatchModel _selectedElement)
    {
        RefreshLastSelected(selectedCharacters, _selectedElement.ID);
        UpdateUI();
    }

    /// <summary>
    /// matchedSquadBonus must be computed before the lookup reads it, and the validated id, not the
    /// requested one, is persisted with the squad.
    /// </summary>
    private void RefreshLastSelected(List<CharacterModel> _selectedCharacters, string _squadBonusMatchId)
    {
        matchedSquadBonus = Singleton<SettingsProvider>.Instance.SquadsBonus.FindAllCompatibleBonusForSquad(_selectedCharacters);
        string validSquadBonusId = FindSelectedSquadBonusMatchByID(_squadBonusMatchId);

        InventoryManager.SetLastSelectedCharacters(_selectedCharacters, validSquadBonusId);
    }

    /// <summary>
    /// Sets selectedSuqadBonus as a side effect and returns the requested id on a match, otherwise
    /// the first compatible bonus's id, otherwise string.Empty with the bonus cleared.
    /// </summary>
    private string FindSelectedSquadBonusMatchByID(string _squadBonusMatchId)
    {
        if (matchedSquadBonus != null && matchedSquadBonus.Count > 0)
        {
            for (int i = 0; i < matchedSquadBonus.Count; i++)
            {
                if (matchedSquadBonus[i].ID.Equals(_squadBonusMatchId))
                {
                    selectedSuqadBonus = matchedSquadBonus[i];
                    return _squadBonusMatchId;
                }
            }

            selectedSuqadBonus = matchedSquadBonus[0];
            return selectedSuqadBonus.ID;
        }
        selectedSuqadBonus = null;

        return string.Empty;
    }

    /// <summary>
    /// Landscape uses a grid constraint of 1 and portrait 2, each with its own horizontal spacing;
    /// any other orientation leaves the grid unchanged.
    /// </summary>
    protected override void OnChangeOrientation(Orientation _newOrientatio)
    {
        base.OnChangeOrientation(_newOrientatio);

        switch (_newOrientatio)
        {
            case Orientation.Landscape:
                characterGrid.constraintCount = 1;
                characterGrid.spacing = new Vector2(25.5f, 19.7f);
                break;
            case Orientation.Portrait:
                characterGrid.constraintCount = 2;
                characterGrid.spacing = new Vector2(46.88f, 19.7f);
                break;
        }
    }
}
