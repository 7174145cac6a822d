/*
 * Shows the result of a finished match and pays out its rewards. Initialize keeps the model, loot
 * roll and close callback and copies the match parcels. ShowUI then picks the victory or defeat
 * view, and on victory it rolls an extra award whose parcels are appended before SaveRewards
 * commits everything to the inventory. The OK button claims rewards through BattleRewardsView,
 * waits for any open level-up panel, and then opens the parcel panel or closes. Close shuts every
 * screen, reports the game as complete and runs the stored callback. Analytics for the match are
 * posted to AppsFlyer and PlayFab while the view is built.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using Scripts.Utils;
using Scripts.Extensions;
using Scripts.Core;
using Scripts.Services;
using Scripts.Services.AppsFlyer;
using Scripts.Services.Jobs.Providers.Objective.Events;
using Scripts.Core.VirtualInventory;
using Scripts.UI.Panels.LevelUp;
using Scripts.UI.Components.BattleRewards;

public class EndGameplayPanel : BasePanel
{

  /// <summary>
  /// Each win/lose pair is chosen by SetWinLostBackgrounds.
  /// </summary>
  [SerializeField] private Sprite winMainBackgroundSprite;
  [SerializeField] private Sprite loseMainBackgroundSprite;
  [SerializeField] private Sprite winTitleSprite;
  [SerializeField] private Sprite loseTitleSprite;
  [SerializeField] private Sprite winRewardBackgroundSprite;
  [SerializeField] private Sprite loseRewardBackgroundSprite;
  

  [SerializeField] private Image mainBackgroundImage;
  [SerializeField] private Image titleImage;
  [SerializeField] private Image rewardBackgroundImage;
  [SerializeField] private TextMeshProUGUI rewardText;
  [SerializeField] private GameObject replayGameObject;
  [SerializeField] private AudioClip victorySound;
  [SerializeField] private AudioClip defeatSound;
  [SerializeField] private VerticalLayoutGroup layoutGroup;
  
  [SerializeField] BattleRewardsView battleRewardsView;
  [SerializeField] Button continueButton;
  public GameObject ContinueButton;
  /// <summary>
  /// Parcels still to be opened; the award roll appends to it, and OnParcelsOpen removes from its
  /// head as each parcel is opened.
  /// </summary>
  private readonly List<ParcelModel> parcelsReceived = new List<ParcelModel>();
  private EndGameModel endGameModel;
  private Callbacks.EmptyCallback onCloseCallback;
  private LevelRollModel rollModel;

  public void Initialize(EndGameModel endGame, LevelRollModel roll, Callbacks.EmptyCallback onClose)
  {    
   
    // Re-enabled here because ClaimReward disables it.
    continueButton.interactable = true;

    endGameModel = endGame;
    onCloseCallback = onClose;
    rollModel = roll;

    // The list is cleared first, so calling Initialize again holds only this match's parcels.
    parcelsReceived.Clear();
    parcelsReceived.AddRange(endGame.Parcels);
    // ShowUI must run before SaveRewards, because on victory it appends the award parcels that
    // SaveRewards then stores.
    ShowUI();
    SaveRewards();
  }

  //event hander
  public void OnTuttoriaOkButtonClose()
  {
    // The tutorial path claims rewards and then closes, with no parcel opening.
    ClaimReward(Close);
  }

  public void OnOkButtonClose()
  {
    SoundsPlayer.Instance.OnButtonClick();

    // Runs after the claim: with no parcels left it closes, otherwise it opens the parcel panel.
    void onComplete()
    {
      if (parcelsReceived.Count == 0)
      {
        Close();
      }
      else
      {
        OnOpenParcelButtonClick();
      }
    }

    ClaimReward(onComplete);
  }

  private void ClaimReward(System.Action onComplete)
  {
    // Disabled so a second press cannot start another claim while this one is in progress.
    continueButton.interactable = false;

    battleRewardsView.ClaimRewards(ShowReward);


    void ShowReward()
    {
      // If a level-up panel is open, onComplete is deferred until that panel closes; otherwise it
      // runs at once.
      var existLevelup = ScreenController.Instance.GetExistPanel<LevelUpPanel>();
      if (existLevelup != null)
      {
        existLevelup.AddCloseActions(onComplete);
      }
      else
      {
        onComplete.SafeInvoke();
      }
    }
  }

  public override void Close()
  {
    base.Close();
    // Closes every screen after this panel, then notifies MainController and finally the caller.
    ScreenController.Instance.CloseAll();
    MainController.GameComplited();

    if (onCloseCallback != null)
    {
      onCloseCallback();
    }
  }
  //private methods

  private void ShowUI()
  {
    if (endGameModel == null)
    {
      return;
    }

    // Any state other than victory is shown as a defeat.
    switch (endGameModel.EndGameState)
    {
      case EndGameState.victory:
        {
          ShowVictoryState();
          break;
        }
      default:
        {
          ShowDefeatState();
          break;
        }
    }
  }

  public void OnShowEveryplayModalClick()
  {
    // Sharing is skipped quietly when no Everyplay wrapper instance exists.
    EveryplayWraper everyplay = EveryplayWraper.Instance;
    if (everyplay != null)
    {
      SoundsPlayer.Instance.OnButtonClick();
      everyplay.ShowSharingModal();
    }
  }

  public void OnOpenParcelButtonClick()
  {
    if (parcelsReceived.Count == 0)
    {
      return;
    }

    ParcelOpenPanel panel = ScreenController.Instance.Show<ParcelOpenPanel>(false);
    // The parcel panel gets this same list, calls OnParcelsOpen after each opening, and calls
    // Close when done.
    panel.Init(parcelsReceived, OnParcelsOpen, Close);
  }

  private void OnParcelsOpen()
  {
    if (parcelsReceived.Count > 0)
    {
      // Drops the opened parcel from the head; for example, three queued parcels become two.
      parcelsReceived.RemoveAt(0);
    }

    // Recounts the remaining parcels by type, and each reward view without a match is set to 0.
    Dictionary<string, int> newParcelsCount = ParcelsUtils.PackParcelsByType(parcelsReceived);
    foreach (var item in battleRewardsView.ParcelSubInventoryElementViews)
    {
      item.Value.UpdateCount(newParcelsCount.ContainsKey(item.Key) ? newParcelsCount[item.Key] : 0);
    }
  }

  private void SaveRewards()
  {
    // All rewards are added to the inventory first and then saved with a single SaveAll.
    InventoryManager.UpdateUseInBattleCharacters(endGameModel.UsedCharacters);

    foreach (var item in endGameModel.ColectedLootInfo.collectedTickets)
    {
      InventoryManager.AddTickets(item.Value.ticket, item.Value.count);
    }

    // The whole list is added, including parcels from the victory award.
    PlayerData.Instance.DataModel.Parcels.Add(parcelsReceived, AddRewardReason.EndBattle);

    InventoryManager.AddCash(endGameModel.CoinsCount, endGameModel.GemsCount, AddRewardReason.EndBattle);

    InventoryManager.AddXp(endGameModel.XpCount, AddRewardReason.EndBattle);

    InventoryManager.SaveAll();
  }

  private void ShowVictoryState()
  {
    EventsSystem.ProccessEvent(new GameWonEvent());

    SetWinLostBackgrounds(true);

    // The award is rolled from the LevelRollModel passed to Initialize.
    AwardModel gameChestAward = GenerateGameAward(rollModel);

    endGameModel.AddAward(gameChestAward);

    // The coins event is raised only for a positive coin amount.
    if (gameChestAward.coinsAward > 0)
    {
      EventsSystem.ProccessEvent(new EarnCashInGameEvent
      {
        Count = gameChestAward.coinsAward
      });
    }

    parcelsReceived.AddRange(gameChestAward.parcels);
    SendAnaliticsEvents(isVictory: true, award: gameChestAward);
    ShowCommon();

    SoundsPlayer.Instance.PlaySoundStringer(victorySound);
    rewardText.text = LocalizationProvider.GetString(StringKey.REWARDS_MESSAGE);
    // The victory layout uses a top padding of 144; a defeat with no reward uses 178.
    layoutGroup.padding.top = 144;
  }

  private void ShowDefeatState()
  {
    EventsSystem.ProccessEvent(new GameLostEvent());

    SetWinLostBackgrounds(false);
    SendAnaliticsEvents(false, null);
    ShowCommon();

    SoundsPlayer.Instance.PlaySoundStringer(defeatSound);

    // A defeat that still has rewards uses the same text and padding as a victory.
    if (endGameModel.HasReward())
    {
      rewardText.text = LocalizationProvider.GetString(StringKey.REWARDS_MESSAGE);
      layoutGroup.padding.top = 144;
    }
    else
    {
      layoutGroup.padding.top = 178;
      rewardText.text = LocalizationProvider.GetString(StringKey.DEFEAT_MESSAGE);
    }
  }

  private void SetWinLostBackgrounds(bool isWin)
  {
    mainBackgroundImage.sprite = isWin ? winMainBackgroundSprite : loseMainBackgroundSprite;
    titleImage.sprite = isWin ? winTitleSprite : loseTitleSprite;
    rewardBackgroundImage.sprite = isWin ? winRewardBackgroundSprite : loseRewardBackgroundSprite;
  }

  private void ShowCommon()
  {
    var everyplay = EveryplayWraper.Instance;
    bool isReplayReady = false;
    if (everyplay != null)
    {
      isReplayReady = everyplay.IsReplayVideoReady;
    }

    replayGameObject.SetActive(isReplayReady);

    bool hasReward = endGameModel.HasReward();
    battleRewardsView.gameObject.SetActive(hasReward);

    if (hasReward)
    {
      battleRewardsView.Initialize(endGameModel, OnOpenParcelButtonClick);
    }
  }

  /// <summary>
  /// Draws a random number of loot drops from the roll. When the level setup has a parcel suffix,
  /// each parcel is renamed to its container name plus "_" plus the suffix: "chest" with suffix
  /// "snow" becomes "chest_snow", and its count is kept.
  /// </summary>
  private AwardModel GenerateGameAward(LevelRollModel roll)
  {
    AwardModel gameChestAward = new AwardModel();

    if (roll.GameLoot != null)
    {
      // A roll of zero adds no drops, which leaves the award empty.
      int lootCount = roll.GameLoot.RewardCount.GetRandom();
      for (int i = 0; i < lootCount; i++)
      {
        gameChestAward.AddDropModel(roll.GameLoot.GetRandomLevelEndLoot());
      }
    }

    IGameModeSetting gameModeSetting = MainController.Instance.gameModeSettings;
    if (gameModeSetting != null)
    {
      string parcelsSufix = gameModeSetting.CurrentLevelSetup.GetParcelsSufix();
      if (!string.IsNullOrEmpty(parcelsSufix))
      {
        // Renamed parcels go into a new list that replaces the award's list.
        List<ParcelModel> tmpParcels = new List<ParcelModel>();
        foreach (var item in gameChestAward.parcels)
        {
          string parcelName = $"{item.ContainerName}_{parcelsSufix}";
          tmpParcels.Add(new ParcelModel
          {
            ContainerName = parcelName,
            count = item.count
          }
              );
        }
        gameChestAward.parcels = tmpParcels;
      }
    }
    return gameChestAward;
  }

  private void SendAnaliticsEvents(bool isVictory, AwardModel award)
  {
    // Returns before sending anything when the match has no GameRoll. Otherwise it sends one
    // AppsFlyer session event and four PlayFab events, plus a fifth for boss matches.
    SimpleGameMode simpleGameMode = GameManager.Instance.GameMode;
    GameRoundStatistics stats = GameManager.Instance.RoundStats;
    if (simpleGameMode.Settings.RollModel.GameRoll == null)
    {
      return;
    }
    string difficulty = simpleGameMode.Settings.Difficulty.Name;
    string location = simpleGameMode.Settings.CurrentLevelSetup.Name;
    string mode = simpleGameMode.Settings.RollModel.GameObjective.ToString();
    string lootQuality = simpleGameMode.Settings.RollModel.GameRoll.FullNameENG;
    string squadBonus = simpleGameMode.Settings.SquadBonusMatchModel != null ? simpleGameMode.Settings.SquadBonusMatchModel.ID : "none";
    // Squad power is computed from the actors that started the match and the squad bonus, or from
    // no bonus when none was set.
    float squadPower = SquadCalc.CalculateActorsPower(simpleGameMode.Settings.ActorModelsToInit, simpleGameMode.Settings.SquadBonusMatchModel);
    float distanceWalked = stats.DistanceWalked;
    float timeSpentInGame = stats.TimeSpentInGame;

    string outcome = isVictory ? EndGameState.victory.ToString() : EndGameState.defeat.ToString();
    int pewrupsUsed = stats.PowerupsUsed;

    AppsFlyerService.GameSessionEnd(difficulty, location, mode, lootQuality, squadBonus, squadPower, distanceWalked, timeSpentInGame, outcome, pewrupsUsed, stats.CharactersPerished);

    string eventName = "game_session_end";
    Dictionary<string, object> data = new Dictionary<string, object>
    {
      { "Difficulty", difficulty },
      { "Location", location },
      { "GameMode", mode },
      { "LootQuality", lootQuality },
      { "SquadBonus", squadBonus },
      { "SquadPower", squadPower },
      { "DistanceWalked", distanceWalked },
      { "TimeSpentInGame", timeSpentInGame },
      { "Outcome", outcome },
      { "PowerupsUsed", pewrupsUsed }
    };

    // The callbacks only log; a failed post is not retried.
    PlayfabWrapper.PostCustomEvent(eventName, data, (response) => Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"), (error) => Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage));

    //Second event

    eventName = "game_session_end_collected";
    // Uses the totals GameManager collected during the match and the number of parcels in the
    // end-game model.
    data = new Dictionary<string, object>
    {
      { "Difficulty", simpleGameMode.Settings.Difficulty.Name },
      { "Location", simpleGameMode.Settings.CurrentLevelSetup.Name },
      { "GameMode", simpleGameMode.Settings.RollModel.GameObjective.ToString() },
      { "LootQuality", simpleGameMode.Settings.RollModel.GameRoll.FullNameENG },
      { "Outcome", isVictory ? EndGameState.victory.ToString() : EndGameState.defeat.ToString() },
      { "CoinsCollected", GameManager.Instance.CoinsCollected },
      { "eSportsTicketsCollected", simpleGameMode.ColectedLootInfo.ESportTicketsCount() },
      { "GemsCollected", GameManager.Instance.GemsCollected },
      { "ParcelsCollected", endGameModel.Parcels.Count },
      { "XpCollected", GameManager.Instance.XpCollected }
    };

    PlayfabWrapper.PostCustomEvent(eventName, data, (response) => Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"), (error) => Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage));

    //Third event
    eventName = "game_session_end_rewards";
    // On defeat the award is null, so every awarded value is posted as 0.
    data = new Dictionary<string, object>
      {
        { "Difficulty", simpleGameMode.Settings.Difficulty.Name },
        { "Location", simpleGameMode.Settings.CurrentLevelSetup.Name },
        { "GameMode", simpleGameMode.Settings.RollModel.GameObjective.ToString() },
        { "LootQuality", simpleGameMode.Settings.RollModel.GameRoll.FullNameENG },
        { "Outcome", isVictory ? EndGameState.victory.ToString() : EndGameState.defeat.ToString() },
        { "ParcelsAwarded", award != null ? award.parcels.Count : 0 },
        { "GemsAwarded", award != null ? award.gemsAward : 0 },
        { "CoinsAwarded", award != null ? award.coinsAward : 0 },
        { "XpAwarded", award != null ? award.xp : 0 },
        { "eSportsTicketsAwarded", award != null ? award.tickets.ESportTicketsAwarded() : 0 }
      };

    PlayfabWrapper.PostCustomEvent(eventName, data, (response) => Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"), (error) => Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage));

    //Fourth event
    eventName = "game_session_end_casualties";
    // Combat statistics for the round, tagged with the difficulty only.
    data = new Dictionary<string, object>
      {
        { "Difficulty", simpleGameMode.Settings.Difficulty.Name },
        { "DamageDealt", stats.DamageDealt },
        { "DamageReceived", stats.DamageReceived },
        { "EnemiesKilled", stats.EnemiesKilled },
        { "SquadsKilled", stats.SquadsKilled },
        { "WallCollisions", stats.WallCollisions },
        { "CharactersRevived", stats.CharacterRevived },
        { "ObjectCollisions", stats.ObjectCollisions },
        { "DestructiblesDestroyed", stats.DestructiblesDestroyed },
        { "CharactersPerished", stats.CharactersPerished }
    };
    PlayfabWrapper.PostCustomEvent(eventName, data, (response) => Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"), (error) => Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage));

    // Only boss matches send the extra event with the boss stage reached.
    if (simpleGameMode.Settings.RollModel.GameObjective == GameObjective.Boss)
    {
      eventName = "boss_fought";
      data = new Dictionary<string, object>
      {
        { "BossType", simpleGameMode.Settings.CurrentLevelSetup.Name },
        { "Difficulty", simpleGameMode.Settings.Difficulty.Name },
        { "SquadBonus", simpleGameMode.Settings.SquadBonusMatchModel != null ? simpleGameMode.Settings.SquadBonusMatchModel.ID : "none" },
        { "SquadPower", SquadCalc.CalculateActorsPower(simpleGameMode.Settings.ActorModelsToInit, simpleGameMode.Settings.SquadBonusMatchModel) },
        { "Outcome", isVictory ? EndGameState.victory.ToString() : EndGameState.defeat.ToString() },
        { "StageReached", GameManager.Instance.RoundStats.BossLevelOnField }
      };

      PlayfabWrapper.PostCustomEvent(eventName, data, (response) => Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted"), (error) => Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage));
    }
  }
}
