/*
 * Passes a location when CurrentLevel is at least the required level settings give for element's
 * BuildingID. Example: level 4 against a required 5 fails.
 */
using System;
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public class LocationRestriction : BaseRestriction
	{
		public LocationRestriction()
		{
		}


		protected override bool PassRestriction<TEnum>(TEnum element)
		{
			var buildingId = (BuildingID)Enum.ToObject(typeof(BuildingID), element);

			return CurrentLevel >= Singleton<SettingsProvider>.Instance.LevelRestrictions.GetLocationRequiredLevel(buildingId);
		}
	}
}
