/*
 * Keeps the player's characters, cash, tickets, squad selections and level rerolls in step with
 * PlayerData, and turns PlayFab inventory items into local rewards. Most methods read or change
 * the PlayerData singleton's DataModel and then save it locally or fully. Paid actions go through
 * PopUpService.CanUseCash first and apply their change only inside its callback. Battle squads are
 * written to PlayerPrefs at battle start and read back and deleted by LoadSelectedSquaddies, which
 * CheckDeadCharacters uses to mark them dead. ReloadPlayerInventory converts the server items
 * through ConvertPlayfabInventoryItem into ParcelOpenedModels, collects them in the shared
 * inventoryList, and shows one summary popup once the expected number has arrived.
 */
using PlayFab;
using PlayFab.ClientModels;
using Scripts;
using Scripts.Core;
using Scripts.Core.Types;
using Scripts.Extensions;
using Scripts.Services.AppsFlyer;
using Scripts.Services.PopUp;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class InventoryManager
{
	private const string SELECTED_CHARACTERS_KEY = "SelectedCharacters";
	/// <summary>
	/// PlayerPrefs key holding the JSON list of squad ids stored at battle start;
	/// LoadSelectedSquaddies deletes it after each read.
	/// </summary>
	private const string SELECTED_TO_BATTLE_SQADDIES = "//selectedSqauddies";
	/// <summary>
	/// Looks up the PlayerData singleton on every access rather than caching it.
	/// </summary>
	private static PlayerData playerData => Singleton<PlayerData>.Instance;
	#region CHARACTERS_UPDATE

	/// <summary>
	/// The upgrade only runs from the UpgradeActorPopup callback, so nothing changes until the
	/// player confirms. When duplicates are short, the method returns without showing any popup.
	/// </summary>
	public static void CharacterUpgadeFlow(string _id, Callbacks.EmptyCallback _onSuccessUpgrade)
	{
		CharacterModel characterCandidateForUpdate = playerData.DataModel.Characters.GetCharacterById(_id);
		if(!characterCandidateForUpdate.HasRequiredDublicatesForUpdate())
		{
			return;
		}
		// When cash is short, CanUseCash gets the upgrade price and hands back the cash the player
		// agrees to spend; that amount, not the listed price, is charged and passed to the popup.
		if(!characterCandidateForUpdate.HasRequiredCashForUpdate())
		{
			PopUpService.CanUseCash(characterCandidateForUpdate.SettingsActorModel.UpgradePrice, (cash) =>
			{
				Callbacks.EmptyCallback callback = () =>
				{
					UpdateCharacter(_id, cash);
					if(_onSuccessUpgrade != null)
					{
						_onSuccessUpgrade();
					}
				};
				ScreenController.Instance.Show<UpgradeActorPopup>()
					.Init(callback, characterCandidateForUpdate, cash);
			});
		}
		else
		{
			// With enough cash, the listed upgrade price is charged once the popup is confirmed.
			Callbacks.EmptyCallback callback = () =>
			{
				UpdateCharacter(_id, characterCandidateForUpdate.SettingsActorModel.UpgradePrice);
				if(_onSuccessUpgrade != null)
				{
					_onSuccessUpgrade();
				}
			};
			string description = ".";
			if(!characterCandidateForUpdate.SettingsActorModel.UpgradePrice.IsFree())
			{
				description = string.Format(", {0}."
					, characterCandidateForUpdate.SettingsActorModel.UpgradePrice.ToString());
			}
			string text = string.Format(LocalizationProvider.GetString(StringKey.INVENTORY_UPGRADE_DESC)
				, characterCandidateForUpdate.SettingsActorModel.GetName()
				, characterCandidateForUpdate.Level + 2
				, characterCandidateForUpdate.SettingsActorModel.DuplicatesAmountRequired
				, description);
			ScreenController.Instance.Show<UpgradeActorPopup>()
				.Init(callback, characterCandidateForUpdate);
		}
	}

	/// <summary>
	/// True only below max level and when the model reports that it can be upgraded.
	/// </summary>
	private static bool CharacterCanBeUpgraded(string _id)
	{
		CharacterModel characterCandidateForUpdate = playerData.DataModel.Characters.GetCharacterById(_id);
		if(characterCandidateForUpdate.MaxLevelReached())
		{
			return false;
		}
		if(characterCandidateForUpdate.CanBeUpdraded())
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies the upgrade, charges the given cash, posts a character_upgraded event and does a
	/// full save; it returns true on every path.
	/// </summary>
	private static bool UpdateCharacter(string _id, Cash upgadeCashPrice)
	{
		CharacterModel characterCandidateForUpdate = playerData.DataModel.Characters.GetCharacterById(_id);
		// Read before upgrading so the event reports the duplicates this level cost.
		int requiredDuplicates = characterCandidateForUpdate.SettingsActorModel.DuplicatesAmountRequired;
		CharacterModel characterToUpdate = playerData.DataModel.Characters.GetCharacterById(_id);
		characterToUpdate.UpgradeCharacter();
		playerData.DataModel.RemoveCash(upgadeCashPrice);
		// At max level the remaining duplicates are shown and then sold through SellCharacter,
		// which adds SellPrice times the duplicate count as cash if the model allows selling.
		if(characterToUpdate.MaxLevelReached())
		{
			ScreenController.Instance.Show<ActorDublicatePanel>().Init(characterToUpdate,
				characterToUpdate.DublicatesCount());
			SellCharacter(_id);
		}
		string eventName = "character_upgraded";
		var eventData = new Dictionary<string, object>
		{
			{ "DuplicatesSpent", requiredDuplicates},
			{ "CoinsSpent", upgadeCashPrice.Coins},
			{ "GemsSpent", upgadeCashPrice.Gems},
			{ "LevelObtained", characterCandidateForUpdate.Level },
			{ "CharacterId", _id}
		};
		PlayfabWrapper.PostCustomEvent(eventName
			, eventData
			, (data) =>
			{
				Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
			}, error =>
			{
				Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
			});
		// Full save after the level and cash changes; the event post above does not wait for it.
		playerData.SaveAll();
		return true;
	}

	#endregion
	#region TICKETS
	public static bool HasTickets(TicketType _ticketType, int _count)
	{
		return playerData.DataModel.Tickets.HasTickets(_ticketType, _count);
	}
	#endregion
	#region BATTLE_CHARACTERS
	/// <summary>
	/// A missing id is skipped, but the characters dictionary is still saved locally.
	/// </summary>
	public static void DeadInBattle(string _characterId)
	{
		CharacterModel battleCharacter = playerData.DataModel.Characters.GetCharacterById(_characterId);
		if(battleCharacter != null)
		{
			battleCharacter.DieInBattle();
		}
		playerData.SaveCharactersDictionaryLocal();
	}

	/// <summary>
	/// Resurrects every owned id in the list and saves once after the loop; ids with no character
	/// are ignored.
	/// </summary>
	public static void ResurectInBattle(List<string> characterIds)
	{
		for(int i = 0; i < characterIds.Count; i++)
		{
			string _characterId = characterIds[i];
			CharacterModel battleCharacter = playerData.DataModel.Characters.GetCharacterById(_characterId);
			if(battleCharacter != null)
			{
				battleCharacter.Resurrect();
			}
		}
		playerData.SaveCharactersDictionaryLocal();
	}

	public static void ResurectInBattle(string _characterId)
	{
		CharacterModel battleCharacter = playerData.DataModel.Characters.GetCharacterById(_characterId);
		if (battleCharacter != null)
		{
			battleCharacter.Resurrect();
		}
		playerData.SaveCharactersDictionaryLocal();
	}

	/// <summary>
	/// Any squad still stored in PlayerPrefs is treated as having died. A non-empty list first
	/// reports a quit session to AppsFlyer, then each character is marked dead and the data is
	/// saved locally. Reading the list also deletes it, so this applies once per stored squad.
	/// </summary>
	public static void CheckDeadCharacters()
	{
		var characters = LoadSelectedSquaddies().ids;
		if(characters != null && characters.Count > 0)
		{
			AppsFlyerService.GameSessionQuit();
		}
		UpdateDeadCharacters (characters);
		SaveLocal();
	}

	public static BattleActorsList LoadSelectedSquaddies()
	{
		var result = new BattleActorsList();
		// A missing key or empty string yields an empty BattleActorsList without touching
		// PlayerPrefs.
		string selectedSquaddies = PlayerPrefs.GetString(SELECTED_TO_BATTLE_SQADDIES, string.Empty);
		if(string.IsNullOrEmpty(selectedSquaddies))
		{
			return result;
		}
		else
		{
			try
			{
				// A parse exception is logged and the empty list is kept, but the key is still
				// deleted below.
				result = JsonUtility.FromJson<BattleActorsList>(selectedSquaddies);
			}
			catch(Exception e)
			{
				Logger.LogError(e.StackTrace);
			}
		}
		CleenUpBattleActorList();
		return result;
	}

	public static void CleenUpBattleActorList()
	{
		PlayerPrefs.DeleteKey(SELECTED_TO_BATTLE_SQADDIES);
		PlayerPrefs.Save();
	}

	/// <summary>
	/// Serializes only the actor IDs with JsonUtility and saves PlayerPrefs immediately, so the
	/// list is on disk before the battle runs.
	/// </summary>
	public static void StoreSelectedSquaddies(List<ActorModel> modelsGameStarted)
	{
		var result = new BattleActorsList();
		foreach(var actor in modelsGameStarted)
		{
			result.ids.Add(actor.ID);
		}
		PlayerPrefs.SetString(SELECTED_TO_BATTLE_SQADDIES, JsonUtility.ToJson(result));
		PlayerPrefs.Save();
	}

	/// <summary>
	/// A null list does nothing, and ids with no owned character are skipped. Nothing is saved
	/// here, so callers save afterward, as CheckDeadCharacters does.
	/// </summary>
	public static void UpdateDeadCharacters(List<string> _deadCharactersList)
	{
		if(_deadCharactersList == null)
		{
			return;
		}
		foreach(var _characterId in _deadCharactersList)
		{
			CharacterModel battleCharacter = playerData.DataModel.Characters.GetCharacterById(_characterId);
			if(battleCharacter != null)
			{
				battleCharacter.DieInBattle();
			}
		}
	}

	/// <summary>
	/// Shows a confirm popup only when selling is allowed; otherwise nothing happens and
	/// _onSuccessSell is not called. The amount shown is SellPrice coins times the duplicate count,
	/// matching what SellCharacter pays.
	/// </summary>
	public static void SellCharacterProcess(CharacterModel _characterModel, Callbacks.EmptyCallback _onSuccessSell = null)
	{
		if(_characterModel.CanSellCharacter())
		{
			string text = string.Format(LocalizationProvider.GetString(StringKey.SELL_CONFIRM)
				, _characterModel.SettingsActorModel.GetName()
				, _characterModel.SettingsActorModel.SellPrice.Coins * _characterModel.DublicatesCount());
			MainController.ShowConfirmPopup(LocalizationProvider.GetString(StringKey.CONFIRM)
				, text
				, () =>
				{
					InventoryManager.SellCharacter(_characterModel.ID);
					if(_onSuccessSell != null)
					{
						_onSuccessSell();
					}
				}
				, LocalizationProvider.GetString(StringKey.SELL_BUTTON)
				, null
				, LocalizationProvider.GetString(StringKey.CANCEL));
		}
	}

	public static bool HasCharacterById(string _id)
	{
		return playerData.DataModel.Characters.HasCharacterById(_id);
	}

	public static CharacterModel GetCharacterById(string _id)
	{
		return playerData.DataModel.Characters.GetCharacterById(_id);
	}

	/// <summary>
	/// Pays SellPrice multiplied by the duplicate count, e.g. 50 coins with 3 duplicates gives 150,
	/// then removes the character and saves everything. The payment is read from the model before
	/// it is removed.
	/// </summary>
	public static bool SellCharacter(string _id)
	{
		CharacterModel characThatWeWillSell = playerData.DataModel.Characters.GetCharacterById(_id);
		if(!characThatWeWillSell.CanSellCharacter())
		{
			return false;
		}
		playerData.DataModel.AddCash(characThatWeWillSell.SettingsActorModel.SellPrice * characThatWeWillSell.DublicatesCount(), AddRewardReason.SellCharacter);
		playerData.DataModel.Characters.SellCharacter(_id);
		playerData.SaveAll();
		return true;
	}
	#endregion
	#region INVENTORY_CASH
	/// <summary>
	/// The video path cuts the death timer by a rarity-based amount for free. The paid path prices
	/// the remaining time and charges it after CanUseCash confirms.
	/// </summary>
	public static void RestoreDeathCharacter(CharacterModel _characterModel, bool videoReduce = false)
	{
		if(videoReduce)
		{
			ReduceDeathTime(_characterModel, true, new Cash(0, 0));
			SaveAll();
		}
		else
		{
			// The price comes from the time left until DeathEndsAtDateTime, converted with the
			// character's cash mask.
			var price = TimeUtil.TimeToCash(_characterModel.DeathEndsAtDateTime - TimeUtil.UtcNow, _characterModel.GetCashMask());
			PopUpService.CanUseCash(price, (cash) =>
			{
				ReduceDeathTime(_characterModel, false, cash);
				// Removes the computed price; the cash value passed by CanUseCash goes only to the
				// analytics event.
				Singleton<PlayerData>.Instance.DataModel.RemoveCash(price);
				SaveAll();
			});
		}
	}

	/// <summary>
	/// Seconds of death time removed by one video; rarities without a case fall back to the Basic
	/// value.
	/// </summary>
	static int GetReductionTime(ActorRarity rarity)
	{
		switch(rarity)
		{
			case ActorRarity.Basic:
				return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC;
			case ActorRarity.LowKey:
				return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_LOWKEY;
			case ActorRarity.Boujee:
				return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BOUJEE;
			case ActorRarity.GOAT:
				return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_GOAT;
		}
		return PublicVariables.VIDEO_REDUCTION_VALUE_IN_SECONDS_BASIC;
	}


	private static void ReduceDeathTime(CharacterModel characterModel, bool videoReduce, Cash price)
	{
		// Seconds already waited, taken before the reduction: with DeathInSeconds 3600 and 600
		// seconds left, elapsed is 3000.
		double elapsed = characterModel.SettingsActorModel.DeathInSeconds -
			(characterModel.DeathEndsAtDateTime - TimeUtil.UtcNow).TotalSeconds;
		if(videoReduce)
		{
			characterModel.ReduceDeathTime(GetReductionTime(characterModel.SettingsActorModel.Rarity));
		}
		else
		{
			// The paid path calls the parameterless overload, whose amount is decided by
			// CharacterModel.
			characterModel.ReduceDeathTime();

		}
		string eventName = "death_timer_reduced";
		var eventData = new Dictionary<string, object>
			{
				{ "CharacterId", characterModel.ID},
				{ "CharacterLevel", characterModel.Level},
				{ "CoinsSpent", price.Coins},
				{ "GemsSpent", price.Gems},
				{ "TimeElapsed", elapsed },
				{ "AdsReduce" , videoReduce }
			};
		PlayfabWrapper.PostCustomEvent(eventName
			, eventData
			, (data) =>
			{
				Logger.Log(LogMode.Normal, LoggerLogType.GA, "posted");
			}, error =>
			{
				Logger.Log(LogMode.Error, LoggerLogType.GA, "post error ", error.ErrorMessage);
			});
	}
	#endregion
	#region UPDATE_USING_IN_BATTLE_CHARACTERS_LIST
	/// <summary>
	/// Marks each owned character in the list as used in battle; unknown ids are skipped and
	/// nothing is saved here.
	/// </summary>
	public static void UpdateUseInBattleCharacters(List<string> _useInBattleCharactersList)
	{
		for(int i = 0; i < _useInBattleCharactersList.Count; i++)
		{
			string id = _useInBattleCharactersList[i];
			CharacterModel battleCharacter = playerData.DataModel.Characters.GetCharacterById(id);
			if(battleCharacter != null)
			{
				battleCharacter.UseInBattle();
			}
		}
	}
	#endregion
	#region IMGUI_INVENTORY_CASH
	public static bool HasCash(Cash _need)
	{
		return playerData.DataModel.HasCash(_need);
	}

	public static void AddTickets(TicketType _ticketType, int _count)
	{
		playerData.DataModel.Tickets.AddTickets(_ticketType, _count);
	}

	public static void AddCash(int _coins, int _gems, AddRewardReason reason)
	{
		playerData.DataModel.AddCash(new Cash(_coins, _gems), reason);
	}

	public static void AddXp(int xp, AddRewardReason reason)
	{
		playerData.DataModel.AddXp(xp, reason);
	}

	public static void AddGems(int _gems, AddRewardReason reason)
	{
		Debug.LogError("Add gems " + _gems);
		playerData.DataModel.AddCash(new Cash(0, _gems), reason);
	}

	public static void SaveAll()
	{
		playerData.SaveAll();
	}

	public static void SaveLocal()
	{
		playerData.SaveLocal();
	}
	#endregion
	#region PLAYFAB_BUSINESS_LOGIC
	/// <summary>
	/// Raises the waiting-parcel flag, fetches the server inventory and converts every item. The
	/// flag is lowered when the inventory is empty or when the last expected reward arrives.
	/// </summary>
	public static void ReloadPlayerInventory()
	{
		PlayerParcelsKeeper.SetWaitingParcel(true);
		AccountManager.GetUserInventory((inventory) =>
		{
			// The list is shared with ShowRewardsFromFailedParcel, so it is cleared before this
			// batch starts counting.
			inventoryList.Clear();
			int initialCount = inventory.Inventory.Count;
			if(initialCount == 0)
			{
				PlayerParcelsKeeper.SetWaitingParcel(false);
			}
			foreach(var i in inventory.Inventory)
			{
				if(i.ItemId.Contains("CONTAINER"))
				{
					// A container counts as three rewards instead of one, so each raises the
					// expected total by two: two plain items and one container give 2 - 1 + 3 = 4.
					// The lambdas below capture the variable itself, so a callback run after the
					// loop sees the adjusted total.
					initialCount--;
					initialCount += 3;
					PlayerParcelsKeeper.SetWaitingParcel(true);
				}
				ConvertPlayfabInventoryItem(i, (addedModel) =>
				{
					ShowRewardsFromFailedParcel(addedModel, initialCount);
				});
			}
			// Currency balances are only logged here; they are not added to the player data.
			foreach(var currency in inventory.VirtualCurrency)
			{
				Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("currency {0}-{1}", currency.Key, currency.Value));
			}
		});
	}

	/// <summary>
	/// Collects one converted reward. Once the collected count equals initialCount, it lowers the
	/// waiting flag and shows the summary for the whole batch.
	/// </summary>
	static void ShowRewardsFromFailedParcel(ParcelOpenedModel addedModel, int initialCount)
	{
		inventoryList.Add(addedModel);
		if(inventoryList.Count == initialCount)
		{
			PlayerParcelsKeeper.SetWaitingParcel(false);
			ShowRewardsFromFailedParcel(inventoryList);
		}
	}

	/// <summary>
	/// Sums coin, gem and ticket amounts and lists character rewards line by line; ERROR models add
	/// nothing. A null or empty list does nothing and leaves the waiting flag as it was.
	/// </summary>
	public static void ShowRewardsFromFailedParcel(List<ParcelOpenedModel> openedListToShow)
	{
		if(openedListToShow != null && openedListToShow.Count > 0)
		{
			string descr = "\n";
			int coinsSum = 0;
			int gemsSum = 0;
			int ticketsSum = 0;
			foreach(var model in openedListToShow)
			{
				if(model.Type == ParcelOpenedModelType.Coins)
				{
					coinsSum += model.Amount;
				}
				else if(model.Type == ParcelOpenedModelType.Gems)
				{
					gemsSum += model.Amount;
				}
				else if(model.Type == ParcelOpenedModelType.Tickets)
				{
					ticketsSum += model.Amount;
				}
				else if(model.Type == ParcelOpenedModelType.Characters)
				{
					descr += (model.ToString() + "\n");
				}
			}
			if(gemsSum > 0)
			{
				// In the format string, {1} is the sprite tag, {0} is the sum in green and {2} is
				// the line break.
				descr += string.Format("{1} <color=green>{0}</color> {2}", gemsSum, "<sprite=1>", "\n");
			}
			if(ticketsSum > 0)
			{
				descr += string.Format("{1} <color=green>{0}</color> {2}", ticketsSum, "<sprite=4>", "\n");
			}
			if(coinsSum > 0)
			{
				descr += string.Format("{1} <color=green>{0}</color> {2}", coinsSum, "<sprite=2>", "\n");
			}
			// The popup appears only outside gameplay or while gameplay is loading, and never over
			// a tutorial panel; the rewards were already granted either way.
			var checkGameRun= !GameFlowManager.GameplayRun || GameFlowManager.GameplayLoad;
			var tutorialPanel = ScreenController.Instance.HasPanel<TutorialPanel>();
			if(checkGameRun && !tutorialPanel)
			{
				MainController.ShowConfirmPopup(
						LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_TITLE),
						LocalizationProvider.GetString(StringKey.PARCEL_REWARD_FROM_INVENTORY_DESCRIPTION, descr));
			}
			PlayerParcelsKeeper.SetWaitingParcel(false);
		}
	}

	/// <summary>
	/// Rewards gathered by one ReloadPlayerInventory pass; because the list is static, overlapping
	/// reloads share it.
	/// </summary>
	private static List<ParcelOpenedModel> inventoryList = new List<ParcelOpenedModel>();

	/// <summary>
	/// The item's DisplayName is used as the character id. notHave is read before OpenCharacter, so
	/// it records whether the character is new.
	/// </summary>
	private static ParcelOpenedModel AddCharacter(ItemInstance _itemToAdd)
	{
		var notHave = !Singleton<PlayerData>.Instance.DataModel.Characters.HasCharacterById(_itemToAdd.DisplayName);
		CharacterModel addedCharacter = Singleton<PlayerData>.Instance.DataModel.Characters.OpenCharacter(_itemToAdd.DisplayName, true);
		Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "character added ", _itemToAdd.DisplayName);
		Singleton<PlayerData>.Instance.SaveAll();
		return new ParcelOpenedModel( addedCharacter.ID, notHave, "character added " + _itemToAdd.DisplayName, addedCharacter.SettingsActorModel.Rarity, 1, ParcelOpenedModelType.Characters);
	}

	/// <summary>
	/// DisplayName must split on ':' into exactly two parts, a ticket type and an int count. Any
	/// other shape, an unknown type or a non-number returns an ERROR model with amount 0 and grants
	/// nothing.
	/// </summary>
	private static ParcelOpenedModel AddTicket(ItemInstance _itemToAdd)
	{
		string[] data = _itemToAdd.DisplayName.Split(':');
		if(data.Length != 2)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup");

			return new ParcelOpenedModel( "bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
		}
		TicketType ticketType = TicketModel.ParseTicketType(data[0]);
		if(ticketType == TicketType.FailedToParse)
		{
			return new ParcelOpenedModel("bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
		}
		int ticketCount = 0;
		if(!int.TryParse(data[1], out ticketCount))
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad tikect setup ", data[1], " is not int");
			return new ParcelOpenedModel("bad tikect setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
		}
		Singleton<PlayerData>.Instance.DataModel.Tickets.AddTickets(ticketType, ticketCount);
		Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "ticket added ", _itemToAdd.DisplayName);
		Singleton<PlayerData>.Instance.SaveAll();
		return new ParcelOpenedModel( "ticket added " + _itemToAdd.DisplayName, ActorRarity.TECHNICAL, ticketCount, ParcelOpenedModelType.Tickets);
	}

	/// <summary>
	/// DisplayName holds 'min:max', and the amount comes from Unity's int Random.Range, whose upper
	/// bound is exclusive, so '10:20' yields 10 through 19. If either side fails to parse, 0 coins
	/// are still added and reported.
	/// </summary>
	private static ParcelOpenedModel AddCoins(ItemInstance _itemToAdd)
	{
		string[] data = _itemToAdd.DisplayName.Split(':');
		if(data.Length != 2)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad coins setup ", _itemToAdd.DisplayName);
			return new ParcelOpenedModel("bad coins setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
		}
		int min = 0;
		int max = 0;
		int result = 0;
		if(int.TryParse(data[0], out min) && int.TryParse(data[1], out max))
		{
			result = UnityEngine.Random.Range(min, max);
		}
		Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "coins added ", result);
		Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash(result, 0), AddRewardReason.OpenParcel);
		Singleton<PlayerData>.Instance.SaveAll();
		return new ParcelOpenedModel( "coins added " + result, ActorRarity.TECHNICAL, result, ParcelOpenedModelType.Coins);
	}

	/// <summary>
	/// Follows the same 'min:max' rule as AddCoins, with the amount credited as gems.
	/// </summary>
	private static ParcelOpenedModel AddGems(ItemInstance _itemToAdd)
	{
		string[] data = _itemToAdd.DisplayName.Split(':');
		if(data.Length != 2)
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad gems setup ", _itemToAdd.DisplayName);
			return new ParcelOpenedModel("bad gems setup", ActorRarity.TECHNICAL, 0, ParcelOpenedModelType.ERROR);
		}
		int min = 0;
		int max = 0;
		int result = 0;
		if(int.TryParse(data[0], out min) && int.TryParse(data[1], out max))
		{
			result = UnityEngine.Random.Range(min, max);
		}
		Logger.Log(LogMode.Normal, LoggerLogType.Playfab, "gems added ", result);
		Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash(0, result), AddRewardReason.OpenParcel);
		Singleton<PlayerData>.Instance.SaveAll();
		return new ParcelOpenedModel( "gems added " + result, ActorRarity.TECHNICAL, result, ParcelOpenedModelType.Gems);
	}
	#endregion

	/// <summary>
	/// Routes by substring of ItemId in this order, so an id matching several keywords takes the
	/// first branch. Plain items are consumed on the server and applied locally only on success,
	/// and a failed consume is just logged and yields no model. Unknown ids are only logged, and
	/// containers are opened and their contents routed back through here.
	/// </summary>
	public static void ConvertPlayfabInventoryItem(ItemInstance _item, Callbacks.ParcelOpenedModelCallback _onAdded)
	{
		if(_item.ItemId.Contains("CHARACTER"))
		{
			ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
			{
				if(_onAdded != null)
				{
					_onAdded(AddCharacter(item));
				}
				else
				{
					AddCharacter(item);
				}
			}, ErrorHappened);
		}
		else if(_item.ItemId.Contains("TICKET"))
		{
			ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
			{
				if(_onAdded != null)
				{
					_onAdded(AddTicket(item));
				}
				else
				{
					AddTicket(item);
				}
			}, ErrorHappened);
		}
		else if(_item.ItemId.Contains("COINS"))
		{
			ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
			{
				if(_onAdded != null)
				{
					_onAdded(AddCoins(item));
				}
				else
				{
					AddCoins(item);
				}
			}, ErrorHappened);
		}
		else if(_item.ItemId.Contains("GEMS"))
		{
			ConvertPlayfabInventoryCharacterToPlayerData(_item, (item) =>
			{
				if(_onAdded != null)
				{
					_onAdded(AddGems(item));
				}
				else
				{
					AddGems(item);
				}
			}, ErrorHappened);
		}
		else if(_item.ItemId.Contains("CONTAINER"))
		{
			// No result callback is passed; _onAdded is forwarded so that granted items report
			// into the same batch.
			ConvertPlayfabInventoryContainerIntoItems(_item, null, ErrorHappened, _onAdded);
		}
		else
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "bad item " + _item.ItemId);
		}
	}

	/// <summary>
	/// Consumes the item on the server and passes the consumed instance on; onFail gets the error
	/// message. Used for every non-container type, not only characters.
	/// </summary>
	public static void ConvertPlayfabInventoryCharacterToPlayerData(ItemInstance _item,
		Callbacks.ItemInstanceCallback instanceReceived, Callbacks.StringCallback onFail)
	{
		AccountManager.ConsumeItem(_item, (consumedItem) =>
		{
			if(instanceReceived != null)
			{
				instanceReceived(consumedItem);
			}
		}, (error) =>
		{
			Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not consume item ", _item.ItemId);
			if(onFail != null)
			{
				onFail(error.ErrorMessage);
			}
		});
	}

	public static void ConvertPlayfabInventoryContainerIntoItems(ItemInstance _item, Callbacks.UnlockContainerItemResultCallback unlockedItemResult,
		Callbacks.StringCallback onError, Callbacks.ParcelOpenedModelCallback _onAdded = null)
	{
		// The result holds granted items and virtual currency, and each granted item is converted
		// recursively with the same _onAdded.
		AccountManager.ConsumeContainer(_item.ItemInstanceId, "Characters",
			(result) =>
			{
				foreach(var i in result.GrantedItems)
				{
					Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("conteiner {0} opened with item {1}", _item.ItemId, i.ItemId));
					ConvertPlayfabInventoryItem(i, _onAdded);
				}
				if(result.VirtualCurrency != null)
				{
					foreach(var currency in result.VirtualCurrency)
					{
						Logger.Log(LogMode.Normal, LoggerLogType.Playfab, string.Format("currency added {0}-{1}", currency.Key, currency.Value));

						// Only the CO and GE keys are credited, as coins and gems respectively;
						// other currencies are only logged. These amounts are not reported through
						// _onAdded.
						if(currency.Key == "CO")
						{
							Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash((int)currency.Value, 0), AddRewardReason.OpenParcel);
						}
						if(currency.Key == "GE")
						{
							Singleton<PlayerData>.Instance.DataModel.AddCash(new Cash(0, (int)currency.Value), AddRewardReason.OpenParcel);
						}
					}
				}
				if(unlockedItemResult != null)
				{
					unlockedItemResult(result);
				}
			},
			(error) =>
			{
				Logger.Log(LogMode.Error, LoggerLogType.Playfab, "can not consume container");
				if(onError != null)
				{
					onError(error.ErrorMessage);
				}
			});
	}

	#region PREVIOUSLY_SELECTED_CHARACTERS_LIST
	/// <summary>
	/// Keeps the input order but drops actors whose ID has no owned character, so the result can be
	/// shorter than the input.
	/// </summary>
	public static List<CharacterModel> GetCharacterModels(List<ActorModel> actorModels)
	{
		List<CharacterModel> _characterModelsList = new List<CharacterModel>();
		for(int i = 0; i < actorModels.Count; i++)
		{
			string id = actorModels[i].ID;

			CharacterModel characterModel = playerData.DataModel.Characters.GetCharacterById(id);
			if(characterModel != null)
			{
				_characterModelsList.Add(characterModel);
			}
		}

		return _characterModelsList;
	}
	/// <summary>
	/// Builds fresh initial actor copies from each character's settings, skipping nulls.
	/// </summary>
	public static List<ActorModel> GetActorModels(List<CharacterModel> characterModels)
	{
		List<ActorModel> result = new List<ActorModel>();
		for(int i = 0; i < characterModels.Count; i++)
		{
			ActorModel actorModel = characterModels[i].SettingsActorModel.CopyInitial();
			if(actorModel != null)
			{
				result.Add(actorModel);
			}
		}

		return result;
	}
	#endregion

	/// <summary>
	/// Always writes exactly MAX_ACTORS_COUNT_IN_SNAKE slots: with a maximum of 5 and 3 characters,
	/// slots 0-2 get their IDs and slots 3-4 are empty. Extra characters are dropped, null entries
	/// become empty slots and a null bonus id is stored as empty. The data model is replaced but
	/// not saved here.
	/// </summary>
	public static void SetLastSelectedCharacters(List<CharacterModel> _selectedCharacters,
		string _lastMatchedSquadBonusId)
	{
		SelectedCharactersCollection tempBattleCharacters = new SelectedCharactersCollection();
		for(int i = 0; i < PublicVariables.MAX_ACTORS_COUNT_IN_SNAKE; i++)
		{
			SelectedCharacter selectedCharacter = new SelectedCharacter();
			if(i < _selectedCharacters.Count && _selectedCharacters[i] != null)
			{
				selectedCharacter.ID = _selectedCharacters[i].ID;
				selectedCharacter.IsEmpty = false;
			}
			else
			{
				selectedCharacter.IsEmpty = true;
			}

			tempBattleCharacters.SelectedCharacters.Add(selectedCharacter);
		}
		if(_lastMatchedSquadBonusId == null)
		{
			_lastMatchedSquadBonusId = string.Empty;
		}
		tempBattleCharacters.LastSelectedSquadBonusID = _lastMatchedSquadBonusId;
		playerData.DataModel.SelectedCharacters = tempBattleCharacters;
	}

	public static string GetLastSelectedSquadBonusMatchId()
	{
		SelectedCharactersCollection lastCharsCollection =
			playerData.DataModel.SelectedCharacters;
		if(lastCharsCollection != null)
		{
			if(lastCharsCollection.LastSelectedSquadBonusID == null)
			{
				return string.Empty;
			}
			else
			{
				return lastCharsCollection.LastSelectedSquadBonusID;
			}
		}
		else
		{
			return string.Empty;
		}
	}

	/// <summary>
	/// Empties every slot whose ID is in the list; if any slot was emptied, the stored squad bonus
	/// id is cleared too.
	/// </summary>
	public static void RemoveActorsFromLastSelectedCharacter(List<string> removedCharacters)
	{
		var coll = playerData.DataModel.SelectedCharacters;
		bool bonusRemove = false;
		for(int i = 0; i < coll.SelectedCharacters.Count; i++)
		{
			var c = coll.SelectedCharacters[i];
			if(c.IsEmpty)
			{
				continue;
			}
			if(removedCharacters.Contains(c.ID))
			{
				bonusRemove = true;
				c.IsEmpty = true;
				c.ID = string.Empty;
			}
		}

		if(bonusRemove)
		{
			coll.LastSelectedSquadBonusID = string.Empty;
		}
	}

	public static List<CharacterModel> GetLastSelectedCharacters()
	{
		// Result list.
		List<CharacterModel> lastSelectedCharacter = new List<CharacterModel>();
		// Get last selected charactres.
		SelectedCharactersCollection lastCharactersCollection = playerData.DataModel.SelectedCharacters;
		// Empty slots become null entries so positions line up with the saved slots. A non-empty
		// slot whose character is missing is logged and skipped, which shifts later entries
		// forward.
		if(lastCharactersCollection != null && lastCharactersCollection.SelectedCharacters != null)
		{
			for(int i = 0; i < lastCharactersCollection.SelectedCharacters.Count; i++)
			{
				if(!lastCharactersCollection.SelectedCharacters[i].IsEmpty)
				{
					string lastCharacterId = lastCharactersCollection.SelectedCharacters[i].ID;
					CharacterModel lastCharacter = playerData.DataModel.Characters.GetCharacterById(lastCharacterId);
					if(lastCharacter != null)
					{
						lastSelectedCharacter.Add(lastCharacter);
					}
					else
					{
						Logger.Log(LogMode.Error, LoggerLogType.InventorySystem, "Try select not exist character from last selection list");
					}
				}
				else
				{
					lastSelectedCharacter.Add(null);
				}
			}
		}

		return lastSelectedCharacter;
	}

	/// <summary>
	/// Empties the saved slots of characters that are currently dead, clearing the squad bonus if
	/// any slot was removed.
	/// </summary>
	public static void RemoveDeadActorsFromLastSelectedCharacter()
	{
		var list = GetLastSelectedCharacters();
		List<string> idToRemove = new List<string>();
		for(int i = 0; i < list.Count; i++)
		{
			if(list[i] != null && list[i].IsDead())
			{
				idToRemove.Add(list[i].ID);
			}
		}
		RemoveActorsFromLastSelectedCharacter(idToRemove);
	}


	public static PlayerDataRollLevelModel GetCurrentRollDataForLevel(string _levelName)
	{
		return playerData.DataModel.PlayerDataModelCommon.GetPlayerDataRollLevelModel(_levelName);
	}

	/// <summary>
	/// Gives the same result as GetRollPrice: free when the level has not been rolled yet.
	/// </summary>
	public static Cash CanRollOnLevel(string _levelName)
	{
		var commonData = GetCurrentRollDataForLevel(_levelName);
		if(commonData.Count == 0)
		{
			return new Cash();
		}
		return GetRollPrice(_levelName);
	}

	/// <summary>
	/// The first roll on a level is free and applied at once. Later rolls cost GetRollPrice and
	/// apply only after CanUseCash, charging the cash it returns. Both paths save local data before
	/// invoking onComplete.
	/// </summary>
	public static void RollOnLevel(string levelName, LevelRollModel levelRollModel, Action onComplete)
	{
		var commonData = GetCurrentRollDataForLevel(levelName);
		if(commonData.Count == 0)
		{
			UpdateLevelRoll(commonData, levelRollModel);
			playerData.SaveLocalData();
			onComplete.SafeInvoke();
		}
		else
		{
			var price = new Cash(GetRollPrice(levelName));
			PopUpService.CanUseCash(price, (cash) =>
			{
				UpdateLevelRoll(commonData, levelRollModel);
				Singleton<PlayerData>.Instance.DataModel.RemoveCash(cash);
				playerData.SaveLocalData();
				onComplete.SafeInvoke();
			});
		}
	}

	/// <summary>
	/// Zeroes the roll count and stored roll results, so the next roll is free again.
	/// </summary>
	public static void RollResetForLevel(string _levelName)
	{
		var commonData = GetCurrentRollDataForLevel(_levelName);
		commonData.Count = 0;
		commonData.Difficulty = 0;
		commonData.GameObjective = 0;
		commonData.Loot = 0;
		playerData.SaveLocalData();
	}

	/// <summary>
	/// A count of 0 gives an empty Cash; otherwise the price is looked up by roll count, so after
	/// two rolls the third costs GetReRollTryPrice(2).
	/// </summary>
	public static Cash GetRollPrice(string _levelName)
	{
		var commonData = GetCurrentRollDataForLevel(_levelName);
		if(commonData.Count == 0)
		{
			return new Cash();
		}
		return Singleton<SettingsProvider>.Instance.ReRollCollection.GetReRollTryPrice(commonData.Count);
	}

	/// <summary>
	/// GenerateLevel must run first because the stored difficulty, objective and loot id are read
	/// from its results; the enums are saved as ints.
	/// </summary>
	private static void UpdateLevelRoll(PlayerDataRollLevelModel _playerDataRollLevelModel,
		LevelRollModel _levelRollModel)
	{
		_levelRollModel.GenerateLevel();
		_playerDataRollLevelModel.Count++;
		_playerDataRollLevelModel.Difficulty = (int)_levelRollModel.GameDifficult;
		_playerDataRollLevelModel.GameObjective = (int)_levelRollModel.GameObjective;
		_playerDataRollLevelModel.Loot = _levelRollModel.GameRoll.ID;
	}

	#region ERRORS
	/// <summary>
	/// Error callback
	/// </summary>
	static void ErrorHappened(string error)
	{
		// Only logs the message; callers get no other signal of the failure.
		Logger.Log(LogMode.Error, LoggerLogType.Playfab, error);
	}
	#endregion
}
