/*
 * Holds the event names and parameter keys that AppsFlyerService sends to the AppsFlyer SDK. The
 * strings go out unchanged, so editing one renames what the analytics backend receives.
 */
namespace Scripts.Services.AppsFlyer
{
	public class AppsFlyerEvents
	{
		/// <summary>
		/// Parameter keys used by the character unlock and parcel open events.
		/// </summary>
		public class Param
		{
			public const string CHARACTER_ID = "af_character_id";

			public const string RARITY = "af_rarity_id";

			public const string PARCEL_CASH_RECIVED = "af_parcel_cash_recived_count";

			public const string PARCEL_GEMS_RECIVED = "af_parcel_gems_recived_count";

			public const string PARCEL_ESPORT_TICKET_RECIVED = "af_paracel_esport_ticket_recived_count";

			public const string PARCEL_CHARACTERS_RECIVED = "af_parcel_character_recived_count";

			public Param()
			{
			}
		}

		/// <summary>
		/// Event names passed as the first argument of trackRichEvent.
		/// </summary>
		public const string CREDS_PURCHASED = "af_creds_purchased";

		public const string CREDS_USED = "af_creds_used";

		public const string MONEY_PURCHASED = "af_money_purchesed";

		public const string MONEY_USED = "af_money_used";

		public const string PROGRESSION_CHARACTER_UNLOCK = "af_progression_character_unlock";

		public const string PROGRESSION_PARCEL_OPEN = "af_parcel_open";

		public const string GAMEPLAY_START = "af_gameplay_start";

		public const string GAMEPLAY_END = "af_gameplay_end";

		public const string GAMEPLAY_QUIT = "af_gameplay_quit";

		public AppsFlyerEvents()
		{
		} 
	}
}
