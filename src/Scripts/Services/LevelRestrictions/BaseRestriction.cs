/*
 * Gates content by player level. The static PassRestriction and PassIdRestriction first load the
 * player's level into the shared CurrentLevel. They then create the subclass for the
 * RestrictionType and call its override, which compares that level with a required level from
 * settings. The base virtual checks return false, so a subclass that does not override a check
 * fails it.
 */
using System;
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public abstract class BaseRestriction
	{
		/// <summary>
		/// Static, and rewritten by each entry-point call just before the subclass check reads it.
		/// </summary>
		protected static int CurrentLevel { get; private set; }


		protected BaseRestriction()
		{
		}


		protected virtual bool PassRestriction<TEnum>(TEnum element)
		{
			return false;
		}


		protected virtual bool PassIdRestriction(string id)
		{
			return false;
		}


		public static bool PassRestriction<TEnum>(RestrictionType type, TEnum element) where TEnum : struct, IConvertible
		{
			// A TEnum that is not an enum skips every check and passes.
			if (typeof(TEnum).IsEnum)
			{
				CurrentLevel = Singleton<global::PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

				switch (type)
				{
					case RestrictionType.RollLootDifficult:
						return new RollLootDifficultRestriction().PassRestriction(element);
					case RestrictionType.RollLootGameMode:
						return new RollLootGameModeRestriction().PassRestriction(element);
					case RestrictionType.ESportTab:
						return new EsportTabRestriction().PassRestriction(element);
					case RestrictionType.Location:
						return new LocationRestriction().PassRestriction(element);
					// Unlisted types are checked as a location.
					default:
						return new LocationRestriction().PassRestriction(element);
				}
			}
			return true;

		}


		public static bool PassIdRestriction(RestrictionType type, string id)
		{
			CurrentLevel = Singleton<global::PlayerData>.Instance.DataModel.PlayerDataModelCommon.PlayerExperience.Level;

			switch (type)
			{
				case RestrictionType.LootQuality:
					return new LootQualityRestriction().PassIdRestriction(id);
				// Every type is checked as a loot quality.
				default:
					return new LootQualityRestriction().PassIdRestriction(id);
			}
		}
	}
}
