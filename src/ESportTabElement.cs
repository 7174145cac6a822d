/*
 * Lets the player build a four-member squad for one configured tournament, choose a squad bonus,
 * spend tickets to start a timed run, and then speed it up or collect the result. Show calls Init,
 * which loads the tournament settings, restores any saved record and hands off to SetModels. Every
 * squad or bonus change goes through RefreshLastSelected, which recomputes compatible bonuses,
 * resolves the chosen one and persists, and then UpdateUI. The State setter decides which buttons
 * are visible, and Update polls each frame to re-evaluate the start button during setup or to
 * count down and switch to ReadyToComplite. Both speedup and collect end in CompliteTournament,
 * which raises a job event, grants rewards, posts leaderboard and analytics data, then returns to
 * setup through Cleenup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Scripts.Core.Types;
using Scripts.Services;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Services.PopUp;
using Scripts.UI.Panels;
using Scripts.UI.Panels.EsportReward;
using Scripts.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using PlayFab;
using PlayFab.ClientModels;

public class ESportTabElement : BaseTabPanel
{
    [SerializeField]
    private string tournamentID;

    [SerializeField]
    private SelectCharacterCardItem[] selectCharacterCardItem;

    [SerializeField]
    private SelectSquadBonusElement selectSquadBonusElement;

    [SerializeField]
    private Button startESportButton;

    [SerializeField]
    private Button speedupESportButton;

    [SerializeField]
    private Button collectESportButton;

    [SerializeField]
    private TextMeshProUGUI ticketPriceText;

    [SerializeField]
    private TextMeshProUGUI speedupPriceLabel;

    [SerializeField]
    private GameObject timeLeftObject;

    [SerializeField]
    private TextMeshProUGUI timeLeftText;
    
    [SerializeField]
    private GridLayoutGroup gridLayoutGroup;

    private ESportTournamentModel model;

    private List<CharacterModel> selectedCharacters = new List<CharacterModel>();

    private SquadBonusMatchModel selectedSuqadBonus;

    private string squadBonusMatchId;

    private List<SquadBonusMatchModel> matchedSquadBonus;

    private DateTime timeEnd = DateTime.MinValue;

    /// <summary>
    /// Maps each tournament ID to the only actor rarity allowed into it. OnChangeSquadMember
    /// indexes this with tournamentID, so an ID missing here throws KeyNotFoundException when a
    /// slot is tapped.
    /// </summary>
    private static readonly Dictionary<string, ActorRarity> actorRarityByTournament = new Dictionary<string, ActorRarity>(4)
    {
        { "ESport_1", ActorRarity.Basic },
        { "ESport_2", ActorRarity.LowKey },
        { "ESport_3", ActorRarity.Boujee },
        { "ESport_4", ActorRarity.GOAT }
    };

    public GameObject StartButtonGO => startESportButton.gameObject;
    public Button SpeedupButton => speedupESportButton;
    public Button CollectButton => collectESportButton;

    /// <summary>
    /// Public backing field; writing it directly skips the setter's countdown visibility and button
    /// refresh.
    /// </summary>
    public EsportState _state;

    /// <summary>
    /// Every branch refreshes the buttons, but only InProcess shows the countdown object; NotInited
    /// and any unlisted value fall to the default branch.
    /// </summary>
    public EsportState State
    {
        get { return _state; }
        set
        {
            _state = value;
            switch (_state)
            {
                case EsportState.InProcess:
                {
                    timeLeftObject.SetActive(true);
                    UpdateButtonsState();
                    break;
                }
                case EsportState.SetupEsport:
                {
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
                }
                case EsportState.ReadyToComplite:
                {
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
                }
                case EsportState.NotInited:
                default:
                {
                    timeLeftObject.SetActive(false);
                    UpdateButtonsState();
                    break;
                }
            }
        }
    }

    public override void Show(BasePanel _owner)
    {
        base.Show(_owner);
        Init();
    }

    public void Init()
    {
        // When no tournament matches, the owner panel closes and an unavailable popup appears; the
        // early return leaves State untouched, so no save happens.
        model = Singleton<SettingsProvider>.Instance.ESportCollection.FindESportTournamentModel(tournamentID);
        if (model == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.Settings, "no TournamentModel with id ", tournamentID );
            owner.Close();
            MainController.ShowConfirmPopup(StringKey.ESPORT_UNAVAIABLE_TITLE, StringKey.ESPORT_UNAVAIABLE_DESCRIPTION);
            return;
        }
        // State must leave NotInited before SetModels runs, because RefreshLastSelected does
        // nothing while NotInited.
        State = EsportState.SetupEsport;

        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            SelectCharacterCardItem element = selectCharacterCardItem[i];
            element.InitElement(OnChangeSquadMember, OnUseDeathTicket);
        }
        ticketPriceText.text = model.TicketCountRequiredPerLanch.ToString();
        selectedCharacters.Clear();
        squadBonusMatchId = string.Empty;
        Singleton<PlayerData>.Instance.DataModel.ESports.ResetSelectedCharacters(model.ID);
        ESportsRecord localRecord = Singleton<PlayerData>.Instance.DataModel.ESports.EsportsRecords.Find((ESportsRecord esport) =>
        {
            return esport.ID.Equals(model.ID);
        });
        if (localRecord != null)
        {
            // A non-zero endsAt marks a run already started: a future end time resumes the
            // countdown, and a past one goes straight to collection.
            if (localRecord.endsAt != 0f)
            {
                timeEnd = TimeUtil.LongToTime(localRecord.endsAt);
                State = timeEnd > TimeUtil.UtcNow ? EsportState.InProcess : EsportState.ReadyToComplite;
                selectedCharacters = localRecord.GetAcotorsModels();
                squadBonusMatchId = localRecord.selectedSquadBonusMatchId;
            }
            else
            {
                // Dead characters are pruned only when no run is recorded, so a squad already sent
                // on a run is restored exactly as saved.
                selectedCharacters = localRecord.GetAcotorsModels();
                squadBonusMatchId = localRecord.selectedSquadBonusMatchId;
                RemoveDeadCharacters();
            }
        }
        // With no saved record, this runs with an empty squad and an empty bonus id.
        SetModels(squadBonusMatchId);
    }

    /// <summary>
    /// Nulls each dead slot instead of removing it, so the remaining characters keep their card
    /// positions. Clearing the bonus id makes FindSelectedSquadBonusMatchByID fall back to the
    /// first compatible bonus.
    /// </summary>
    private void RemoveDeadCharacters()
    {
        for (int i = 0; i < selectedCharacters.Count; i++)
        {
            if (selectedCharacters[i] != null && selectedCharacters[i].IsDead())
            {
                selectedCharacters[i] = null;
                squadBonusMatchId = string.Empty;
            }
        }
    }

    public void SetModels( string _squadBonusMatchId)
    {
        RefreshLastSelected(selectedCharacters, _squadBonusMatchId);
        UpdateUI();
    }

    /// <summary>
    /// Ignored outside setup. The candidate list excludes null entries, characters already in this
    /// squad, characters whose settings ID is used in any tournament, and characters whose rarity
    /// differs from this tournament's.
    /// </summary>
    public void OnChangeSquadMember(int memberId)
    {
        SoundsPlayer.Instance.OnButtonClick();
        if (State != EsportState.SetupEsport)
        {
            return;
        }
        List<string> usedInTournament = Singleton<PlayerData>.Instance.DataModel.ESports.GetUsedCharacters();
        List<CharacterModel> availableInventoryCharacterModels = Singleton<PlayerData>.Instance.DataModel.Characters.Characters
            .Where((character) =>
            {
                return character != null
                    && character.SettingsActorModel != null
                    && !selectedCharacters.Contains(character)
                    && !usedInTournament.Contains(character.SettingsActorModel.ID)
                    && character.SettingsActorModel.Rarity == actorRarityByTournament[tournamentID];
            }).ToList();
        ActorSelectPanel characterSelector = ScreenController.Instance.Show<ActorSelectPanel>(true);
        characterSelector.InitSelector((CharacterModel model) =>
        {
            // An index at or past the end appends rather than writing at memberId. For example,
            // tapping slot 2 while the list holds one entry stores the pick at index 1, which
            // UpdateUI shows on card 1.
            if (selectedCharacters.Count <= memberId)
            {
                selectedCharacters.Add(model);
            }
            else
            {
                selectedCharacters[memberId] = model;
            }
            // Passing an empty bonus id means any squad change resets the bonus to the first
            // compatible one.
            RefreshLastSelected(selectedCharacters, string.Empty);
            UpdateUI();
        }, availableInventoryCharacterModels, GetSelectedListCharacters(selectedCharacters), true);
    
    }

    /// <summary>
    /// Returns a new list of the non-null entries, or an empty list for null input. Its count is
    /// what the four-member checks use, and it is also the selector's preselected list.
    /// </summary>
    private List<CharacterModel> GetSelectedListCharacters(List<CharacterModel> _selectedCharacters)
    {
        List<CharacterModel> selectedCharacterModels = new List<CharacterModel>();
        if (_selectedCharacters != null)
        {
            for (int i = 0; i < _selectedCharacters.Count; i++)
            {
                if (_selectedCharacters[i] != null)
                {
                    selectedCharacterModels.Add(_selectedCharacters[i]);
                }
            }
        }
        return selectedCharacterModels;
    }

    private void OnUseDeathTicket(CharacterModel _character, bool videoReduce)
    {
        InventoryManager.RestoreDeathCharacter(_character, videoReduce);
    }

    private void UpdateUI()
    {
        // Characters in this list are flagged as selected in another battle on their cards.
        List<string> notAvailableCharacters = Singleton<PlayerData>.Instance.DataModel.ESports.GetSelectedCharacters(true, model.ID);
        for (int i = 0; i < selectCharacterCardItem.Length; i++)
        {
            CharacterCardItemModel cardItemModel = null;
            // Slots that are empty or beyond the list get a null model, which is passed to
            // InvalidateModel for that card.
            if (selectedCharacters.Count > i && selectedCharacters[i] != null)
            {
                cardItemModel = new CharacterCardItemModel()
                {
                    characterModel = selectedCharacters[i],
                    isHighlighted = false,
                    isSelectInOtherBattle = notAvailableCharacters.Contains(selectedCharacters[i].ID)
                };
            }
            selectCharacterCardItem[i].InvalidateModel(cardItemModel);
        }

        // The bonus picker stays editable only during setup.
        selectSquadBonusElement.Init(selectedSuqadBonus, matchedSquadBonus, OnSelectSquadBonusElement, State == EsportState.SetupEsport);

        UpdateButtonsState();
    }

    /// <summary>
    /// In setup the start button is always shown, and only its material changes: the first argument
    /// is false when fewer than four slots are filled, tickets are short, or a member is dead, and
    /// true otherwise. Because Update calls this every frame, the tutorial check runs each frame
    /// while the squad is ready. NotInited matches no branch and leaves the buttons as they were.
    /// </summary>
    private void UpdateButtonsState()
    {
        if (State == EsportState.SetupEsport)
        {
            startESportButton.gameObject.SetActive(true);
            collectESportButton.gameObject.SetActive(false);
            speedupESportButton.gameObject.SetActive(false);
            int ticketsInInventory = Singleton<PlayerData>.Instance.DataModel.Tickets.GetTicketsCount(model.TicketTypeRequired);
            if (GetSelectedListCharacters(selectedCharacters).Count < 4 || ticketsInInventory < model.TicketCountRequiredPerLanch || HasDeadActors())
            {
                UIMaterialController.SetGrayscaleMaterial(false, startESportButton.gameObject);
            }
            else
            {
                TutorialManager.CheckToStartESportStep2Tutorial();
                UIMaterialController.SetGrayscaleMaterial(true, startESportButton.gameObject);
            }
        }
        else if (State == EsportState.InProcess)
        {
            startESportButton.gameObject.SetActive(false);
            collectESportButton.gameObject.SetActive(false);
            speedupESportButton.gameObject.SetActive(true);
        }
        else if (State == EsportState.ReadyToComplite)
        {
            startESportButton.gameObject.SetActive(false);
            collectESportButton.gameObject.SetActive(true);
            speedupESportButton.gameObject.SetActive(false);
            UIMaterialController.SetGrayscaleMaterial(true, collectESportButton.gameObject);
        }
    }

    /// <summary>
    /// Runs on every squad or bonus change after Init. It recomputes the compatible bonuses,
    /// resolves squadBonusMatchId and selectedSuqadBonus together, then writes the squad to the
    /// ESports data and saves locally.
    /// </summary>
    private void RefreshLastSelected(List<CharacterModel> _selectedCharacters, string _squadBonusMatchId)
    {
        if (State != EsportState.NotInited)
        {
            matchedSquadBonus = Singleton<SettingsProvider>.Instance.SquadsBonus.FindAllCompatibleBonusForSquad(_selectedCharacters);
            squadBonusMatchId = FindSelectedSquadBonusMatchByID(_squadBonusMatchId);
            Singleton<PlayerData>.Instance.DataModel.ESports.SaveTournamentPlayers(model, _selectedCharacters, squadBonusMatchId, selectedSuqadBonus);
            Singleton<PlayerData>.Instance.SaveLocal();
        }
    }

    /// <summary>
    /// Keeps the requested id if it is among the matches; otherwise it picks the first match. For
    /// example, requesting "" with matches [A, B] selects A. With no matches or a null id, both the
    /// selection and the returned id are cleared.
    /// </summary>
    private string FindSelectedSquadBonusMatchByID(string _squadBonusMatchId)
    {
        if (matchedSquadBonus != null && matchedSquadBonus.Count > 0 && _squadBonusMatchId != null)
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

    public void OnSelectSquadBonusElement(SquadBonusMatchModel _selectedElement)
    {
        RefreshLastSelected(selectedCharacters, _selectedElement.ID);
        UpdateUI();
    }

    /// <summary>
    /// During setup, the start button is re-evaluated every frame so changes in ticket count or
    /// dead members show up without a squad change. During a run, the state switches and returns
    /// once the end time passes; otherwise the remaining time and its speedup price are redrawn.
    /// </summary>
    private void Update()
    {
        if (State == EsportState.SetupEsport)
        {            
            UpdateButtonsState();
        }
        else if (State == EsportState.InProcess)
        {
            if (timeEnd <= TimeUtil.UtcNow)
            {
                State = EsportState.ReadyToComplite;
                return;
            }
            TimeSpan timeLeft = timeEnd - TimeUtil.UtcNow;
            timeLeftText.text = TimeUtil.StringTimeFromTimeSpanShort(timeLeft);
            speedupPriceLabel.text = TimeUtil.TimeToCash(timeLeft, model.SpeedupMask, model.SpeedupMaskLimit).ToString();            
        }
    }

    public void OnStartESportBattleClick()
    {
        CheckConectionAndStartTournament();
    }
    
    private void CheckConectionAndStartTournament() {
        // The button stays disabled while the connection check is pending, and both callbacks
        // re-enable it before continuing.
        startESportButton.interactable = false;        
        PlayfabWrapper.CheckConnection(() => {
            startESportButton.interactable = true;           
            StartTournament();
        }, (error) => {
            startESportButton.interactable = true;
            AccountManager.ProcessError(error, null, () => { });
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION).AddDescriptionIcon("icon_desc_no connection");
        });
    }   
    
    /// <summary>
    /// Checks run in a fixed order: four filled slots, no dead members, then enough tickets, with a
    /// shop shortcut offered when tickets are short. The run starts only from setup, and timeEnd is
    /// set locally from the round duration after the data layer records the start.
    /// </summary>
    private void StartTournament()
    {
        SoundsPlayer.Instance.OnButtonClick();
        if (GetSelectedListCharacters(selectedCharacters).Count < 4)
        {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.ESPORT_NOTIFY_TITLE),
                string.Format(LocalizationProvider.GetString(StringKey.ESPORT_MIN_ACTOR), 4));
            return;
        }
        if( HasDeadActors() )
        {
            MainController.ShowConfirmPopup(StringKey.ESPORT_NOTIFY_TITLE, StringKey.SQUADIES_DEAD);
            return;
        }
        int ticketsInInventory = Singleton<PlayerData>.Instance.DataModel.Tickets.GetTicketsCount(model.TicketTypeRequired);
        if (ticketsInInventory < model.TicketCountRequiredPerLanch)
        {
            MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.ESPORT_NOTIFY_TITLE), LocalizationProvider.GetString(StringKey.ESPORT_MIN_TICKETS),
               () =>
               {
                   ScreenController.Instance.Show<ShopPanel>(true);
               }, LocalizationProvider.GetString(StringKey.GO_TO_SHOP),
               () => { }, LocalizationProvider.GetString(StringKey.CANCEL));
            return;
        }
        if (State == EsportState.SetupEsport)
        {
            Singleton<PlayerData>.Instance.DataModel.ESports.StartTournament(model, 1, selectedCharacters, squadBonusMatchId, selectedSuqadBonus);
            Singleton<PlayerData>.Instance.SaveAll();
            State = EsportState.InProcess;            
            timeEnd = TimeUtil.UtcNow.AddSeconds(model.DurationOfOneRoundSec);
        }
    }

    public float EsportTutorialDuration { get; private set; }

    /// <summary>
    /// Puts the tab into a running state with a caller-chosen duration, touching only local fields
    /// and not the ESports data.
    /// </summary>
    public void StartEsportTutorial(float duration)
    {
        State = EsportState.InProcess;
        timeEnd = TimeUtil.UtcNow.AddSeconds(duration);
        EsportTutorialDuration = duration;
        UpdateButtonsState();
    }

    /// <summary>
    /// Builds a fixed five-round result and shows it directly. This bypasses CompliteTournament, so
    /// no job event, leaderboard post or Cleenup happens, although ShowTournamentRewards still adds
    /// the award to player data.
    /// </summary>
    public void SpeedupEsportTutorial()
    {
        ESportTournamentResult tournamentResult = new ESportTournamentResult()
        {
            ScorePointsDelta = new List<int>() { 1, 1, 1, 1, 1 },
            StatPower = 1,
            TournamentId = "TUTORIAL_ESPORT",
            Rewards = new List<DropTableModel>()
            {
                new DropTableModel()
                {
                    Chance= 1f, Type = "Container", MinAmount= 1, MaxAmount = 1, Value = "CONTAINER_1"
                },
                new DropTableModel()
                {
                    Chance= 1f, Type = "Coins", Value = "82"
                },
                new DropTableModel()
                {
                    Chance= 1f, Type = "Coins", Value = "53"
                },
                new DropTableModel()
                {
                    Chance= 1f, Type = "Gems", Value = "6"
                },
                new DropTableModel()
                {
                    Chance= 1f, Type = "Ticket", MinAmount = 1, MaxAmount = 1, Value = "ESport_1"
                }
            }
        };
        // The rating shown is 5, the sum of the five +1 score deltas.
        ShowTournamentRewards(tournamentResult, 5, tournamentResult.GetAwardModel());
    }

    private bool HasDeadActors()
    {
        if (selectedCharacters.Count > 0)
        {
            for (int i = 0; i < selectedCharacters.Count; i++)
            {
                if (selectedCharacters[i] != null && selectedCharacters[i].IsDead())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// The price is recomputed from the remaining time at tap time. The Cash handed to the callback
    /// is what SpeedupTournament passes on to the data layer.
    /// </summary>
    public void OnSpeedupButton()
    {
        SoundsPlayer.Instance.OnButtonClick();
        if (State != EsportState.InProcess)
        {
            return;
        }
        Cash moneyNeeded = TimeUtil.TimeToCash(timeEnd - TimeUtil.UtcNow, model.SpeedupMask, model.SpeedupMaskLimit);
       
        PopUpService.CanUseCash(moneyNeeded, (cash) => {
            SpeedupTournament(model.ID, cash);
        });
    }

    private void SpeedupTournament(string id, Cash moneyNeeded)
    {
        // A null result here is handled in CompliteTournament, which logs the failure and leaves
        // the state unchanged.
        ESportTournamentResult tournamenrResult = Singleton<PlayerData>.Instance.DataModel.ESports.SpeedupTournament(id, moneyNeeded);
        CompliteTournament(tournamenrResult);
    }

    public void OnCollectButtonClick()
    {
        SoundsPlayer.Instance.OnButtonClick();
        if (State == EsportState.ReadyToComplite)
        {
            ESportTournamentResult tournamenrResult = Singleton<PlayerData>.Instance.DataModel.ESports.CompliteTournament(model.ID);
            CompliteTournament(tournamenrResult);
        }
    }

    /// <summary>
    /// The order matters: the job event is raised, the points are applied to get the new rating,
    /// rewards are granted and shown, data is posted, and only then is the tab reset.
    /// </summary>
    void CompliteTournament(ESportTournamentResult tournamenrResult)
    {
        if (tournamenrResult == null)
        {
            Logger.Log(LogMode.Error, LoggerLogType.ESport, "failed to complite " + model.ID);
            return;
        }
        EventsSystem.ProccessEvent(new EsportCompleteJobEvent()
        {
            ESportId = tournamenrResult.TournamentId,
            RoundsWin = tournamenrResult.RoundsWin,
            Count = 1,
            Characters = selectedCharacters
        });
        AwardModel awardModel = tournamenrResult.GetAwardModel();
        int newRaiting = Singleton<PlayerData>.Instance.DataModel.SetTournamentPoints(tournamenrResult);
        ShowTournamentRewards(tournamenrResult, newRaiting, awardModel);
        PostEvents(tournamenrResult, awardModel, newRaiting);
        Cleenup();
    }

    /// <summary>
    /// Returns the tab to setup with the same selection fields, saves everything and calls
    /// ResetCache on a new Leaderboard instance.
    /// </summary>
    public void Cleenup()
    {
        State = EsportState.SetupEsport;
        UpdateUI();
        Singleton<PlayerData>.Instance.SaveAll();        
        Leaderboard leaderboard = new Leaderboard();
        leaderboard.ResetCache();
    }

    void ShowTournamentRewards( ESportTournamentResult tournamenrResult, int newRaiting, AwardModel awardModel )
    {
        Singleton<PlayerData>.Instance.DataModel.AddAwardModel(awardModel, AddRewardReason.Esport);
        ScreenController.Instance.Show<ESportRewardPanel>(false).Init(tournamenrResult, newRaiting);
    }

    void PostEvents(ESportTournamentResult tournamenrResult, AwardModel awardModel, int newRaiting)
    {
        // Posts the new rating under three statistics named from the tournament id, for example
        // "ESport_1_AllTime", "ESport_1_Daily" and "ESport_1_Weekly". There is no success
        // callback; a failure logs the error and shows the no-connection popup.
        List<StatisticUpdate> statisticUpdates = new List<StatisticUpdate>()
        {
            new StatisticUpdate() { StatisticName = String.Format("{0}_AllTime", tournamenrResult.TournamentId), Value = newRaiting },
            new StatisticUpdate() { StatisticName = String.Format("{0}_Daily", tournamenrResult.TournamentId), Value = newRaiting },
            new StatisticUpdate() { StatisticName = String.Format("{0}_Weekly", tournamenrResult.TournamentId), Value = newRaiting }
        };
        PlayfabWrapper.PostLeaderboardData(statisticUpdates, null, (_error) => {
            Logger.Log(LogMode.Error, LoggerLogType.Playfab, "posted failed ", _error.Error);
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION).AddDescriptionIcon("icon_desc_no connection");
        });

        string customEventID = "eSport_end";
        Dictionary<string, object> customData = new Dictionary<string, object>()
        {
            { "TournamentType", model.ID },
            { "SquadBonus", selectedSuqadBonus != null ? selectedSuqadBonus.ID : "none" },
            { "SquadPower", tournamenrResult.StatPower },
            { "RoundsWon", tournamenrResult.RoundsWin },
            { "CoinsAwarded", awardModel.coinsAward },
            { "eSportsTicketsAwarded", SquadCalc.ESportTicketsAwarded(awardModel.tickets) },
            { "GemsAwarded", awardModel.gemsAward },
            { "ParcelsAwarded", awardModel.parcels.Count },
            { "SpeedUp", 0 }
        };
        PlayfabWrapper.PostCustomEvent(customEventID, customData, (data) => {
            Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
        },  (error) => {
            Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
            MainController.ShowConfirmPopup(StringKey.ESPORT_NO_INTERNET_TITLE, StringKey.ESPORT_NO_INTERNET_DESCRIPTION).AddDescriptionIcon("icon_desc_no connection");
        });
    }

    public override void OnOrientationChange(Orientation _newOrientation)
    {
        base.OnOrientationChange(_newOrientation);
      
        // Only acts when a grid is assigned: portrait gets a constraint count of 1 and tighter
        // spacing, and any other orientation gets 2.
        if (gridLayoutGroup != null)
        {
            if (_newOrientation == Orientation.Portrait)
            {
                gridLayoutGroup.constraintCount = 1;
                gridLayoutGroup.spacing = new Vector2(25.5f, 19.7f);
            }
            else
            {
                gridLayoutGroup.constraintCount = 2;
                gridLayoutGroup.spacing = new Vector2(54.1f, 26.8f);
            }
        }
    }
}
