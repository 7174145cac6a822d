/*
 * Static front end to the AppsFlyer SDK. Initialize configures the SDK from a settings asset and
 * applies the stored tracking choice. Each tracking method builds a string dictionary of
 * parameters and sends one rich event. The tracking opt-out is kept in PlayerPrefs, cached in a
 * static field, and pushed to the SDK both at startup and whenever it changes. Each parameter
 * dictionary uses distinct keys, since Dictionary.Add throws on a duplicate.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Timers;

namespace Scripts.Services.AppsFlyer
{
	public static class AppsFlyerService
	{
		private const string PLAYER_PREFS_KEY_GDPR = "@@AppsFlyerGDPR";

		/// <summary>
		/// Three-state cache: -1 means PlayerPrefs has not been read yet, 0 means tracking is
		/// allowed and 1 means tracking is disabled.
		/// </summary>
		private static int deviceTrackingDisabled = -1;

		public static bool IsDeviceTrackingDisabled
		{
			get
			{
				// Read once on first access; a missing key yields 0, so tracking is allowed by
				// default.
				if (deviceTrackingDisabled == -1)
				{
					deviceTrackingDisabled = PlayerPrefs.GetInt(PLAYER_PREFS_KEY_GDPR, 0);
				}
				return deviceTrackingDisabled == 1;
			}
		}

		/// <summary>
		/// An unchanged value returns early, skipping the write and the SDK call. Passing true
		/// stores 1, saves PlayerPrefs at once and then forwards the new state to the SDK.
		/// </summary>
		public static void SetDeviceTrackingDisabled(bool value)
		{
			if (IsDeviceTrackingDisabled == value)
			{
				return;
			}
			deviceTrackingDisabled = ((!value) ? 0 : 1);
			PlayerPrefs.SetInt(PLAYER_PREFS_KEY_GDPR, deviceTrackingDisabled);
			PlayerPrefs.Save();
			SaveDeviceTrackingDisabled();
		}

		/// <summary>
		/// The settings asset must exist under a Resources folder with this name, since
		/// Resources.Load returns null when it is missing and the next line would then throw. Only
		/// the Android app ID is passed here.
		/// </summary>
		public static void Initialize()
		{
			AppsFlyerSettings appsFlyerSettings = Resources.Load<AppsFlyerSettings>("AppsFlyerSettings");
			global::AppsFlyer.setAppsFlyerKey(appsFlyerSettings.DevKey);
			global::AppsFlyer.setIsDebug(false);
			
			global::AppsFlyer.setAppID(appsFlyerSettings.AndroidAppID);

			global::AppsFlyer.init(appsFlyerSettings.DevKey);
			// Applied after init so that the stored opt-out is reapplied on every launch, not only
			// when it changes.
			SaveDeviceTrackingDisabled();
		}

		/// <summary>
		/// Sends a fixed one-unit purchase of 0.99 USD.
		/// </summary>
		public static void SendTestEvent()
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.CURRENCY, "USD");
			afValues.Add(AFInAppEvents.REVENUE, "0.99");
			afValues.Add(AFInAppEvents.QUANTITY, 1.ToString());

			global::AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, afValues);

		}

		/// <summary>
		/// A checkout attempt reports the price under the PRICE key, while MonetizationComplete
		/// sends the same value under REVENUE. The currency is always USD and the quantity always
		/// 1.
		/// </summary>
		public static void MonetizationAttempted(ShopItemModel shopItemModel)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.CONTENT_ID, shopItemModel.BundleID);
			afValues.Add(AFInAppEvents.CURRENCY, "USD");
			afValues.Add(AFInAppEvents.PRICE, shopItemModel.PriceUSD);
			afValues.Add(AFInAppEvents.QUANTITY, 1.ToString());

			global::AppsFlyer.trackRichEvent(AFInAppEvents.INITIATED_CHECKOUT, afValues);
		}

		public static void MonetizationComplete(ShopItemModel shopItemModel)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.CONTENT_ID, shopItemModel.BundleID);
			afValues.Add(AFInAppEvents.CURRENCY, "USD");
			afValues.Add(AFInAppEvents.REVENUE, shopItemModel.PriceUSD);
			afValues.Add(AFInAppEvents.QUANTITY, 1.ToString());

			global::AppsFlyer.trackRichEvent(AFInAppEvents.PURCHASE, afValues);
		}

		/// <summary>
		/// Gem buying and spending are reported as the creds events, and coins as the money events.
		/// The balance is whatever the caller passes: with an AwardAmount of 50 and a balance of
		/// 70, the event carries quantity "50" and balance "70".
		/// </summary>
		public static void GemPurchased(ShopItemModel shopItemModel, int balanceAfterAdd)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.CONTENT_ID, shopItemModel.BundleID);
			afValues.Add(AFInAppEvents.QUANTITY, shopItemModel.AwardAmount.ToString());
			afValues.Add("af_credits_balance", balanceAfterAdd.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.CREDS_PURCHASED, afValues);
		}

		public static void GemUsed(int balanceAfterUsed, int quantity)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.QUANTITY, quantity.ToString());
			afValues.Add("af_credits_balance", balanceAfterUsed.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.CREDS_USED, afValues);
		}

		public static void CoinsPurchased(ShopItemModel shopItemModel, int balanceAfterAdd)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.CONTENT_ID, shopItemModel.BundleID);
			afValues.Add(AFInAppEvents.QUANTITY, shopItemModel.AwardAmount.ToString());
			afValues.Add("af_money_balance", balanceAfterAdd.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.MONEY_PURCHASED, afValues);
		}

		public static void CoinsUsed(int balanceAfterUsed, int quantity)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AFInAppEvents.QUANTITY, quantity.ToString());
			afValues.Add("af_money_balance", balanceAfterUsed.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.MONEY_USED, afValues);
		}

		public static void ProgressionCharacterUnlock(string id, string rarity)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AppsFlyerEvents.Param.CHARACTER_ID, id);
			afValues.Add(AppsFlyerEvents.Param.RARITY, rarity);

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.PROGRESSION_CHARACTER_UNLOCK, afValues);
		}

		public static void ProgressionParcelOpen(int cash, int gems, int esportTickets, int charcaters)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add(AppsFlyerEvents.Param.PARCEL_CASH_RECIVED, cash.ToString());
			afValues.Add(AppsFlyerEvents.Param.PARCEL_GEMS_RECIVED, gems.ToString());
			afValues.Add(AppsFlyerEvents.Param.PARCEL_ESPORT_TICKET_RECIVED, esportTickets.ToString());
			afValues.Add(AppsFlyerEvents.Param.PARCEL_CHARACTERS_RECIVED, charcaters.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.PROGRESSION_PARCEL_OPEN, afValues);
		}

		/// <summary>
		/// float.ToString() uses the current culture, so a squad power of 12.5 may be sent as
		/// "12,5" on devices whose locale uses a decimal comma.
		/// </summary>
		public static void GameSessionStart(int timeInMenu, string gameDifficulty, string location, string gameMode, string lootQuality, int reroll, string squadBonus, float squadPower)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add("af_time_in_menu", timeInMenu.ToString());
			afValues.Add("af_difficulty", gameDifficulty);
			afValues.Add("af_location", location);
			afValues.Add("af_game_mode", gameMode);
			afValues.Add("af_loot_quality", lootQuality);
			afValues.Add("af_reroll", reroll.ToString());
			afValues.Add("af_squad_bonus", squadBonus);
			afValues.Add("af_squad_power", squadPower.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.GAMEPLAY_START, afValues);
		}

		public static void GameSessionEnd(string gameDifficulty, string location, string gameMode, string lootQuality, string squadBonus, float squadPower, float distanceWalked, float timeSpentInGame, string outcome, int powerupsUsed, int charactersPerished)
		{
			var afValues = new Dictionary<string, string>();
			afValues.Add("af_difficulty", gameDifficulty);
			afValues.Add("af_location", location);
			afValues.Add("af_game_mode", gameMode);
			afValues.Add("af_loot_quality", lootQuality);
			afValues.Add("af_squad_bonus", squadBonus);
			afValues.Add("af_squad_power", squadPower.ToString());
			afValues.Add("af_distance_walked", distanceWalked.ToString());
			afValues.Add("af_time_spent_in_game", timeSpentInGame.ToString());
			afValues.Add("af_outcome", outcome);
			afValues.Add("af_powerups_used", powerupsUsed.ToString());
			afValues.Add("af_characters_died", charactersPerished.ToString());

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.GAMEPLAY_END, afValues);
		}

		/// <summary>
		/// Sends the quit event with an empty parameter set.
		/// </summary>
		public static void GameSessionQuit()
		{
			var afValues = new Dictionary<string, string>();

			global::AppsFlyer.trackRichEvent(AppsFlyerEvents.GAMEPLAY_QUIT, afValues);
		}

		/// <summary>
		/// The event name is built from the argument, so "intro_done" is sent as "af_intro_done"
		/// with no parameters.
		/// </summary>
		public static void TutorialEvent(string tutorialEvent)
		{
			var afValues = new Dictionary<string, string>();

			global::AppsFlyer.trackRichEvent($"af_{tutorialEvent}", afValues);
		}

		/// <summary>
		/// Reads the cached opt-out, which loads it from PlayerPrefs on first use, and hands it to
		/// the SDK.
		/// </summary>
		private static void SaveDeviceTrackingDisabled()
		{
			Debug.Log("AppsFlyer.setDeviceTrackingDisabled: " + IsDeviceTrackingDisabled);
			global::AppsFlyer.setDeviceTrackingDisabled(IsDeviceTrackingDisabled);
		}
	}
}
