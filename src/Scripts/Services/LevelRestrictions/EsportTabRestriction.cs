/*
 * Passes an e-sport tab when CurrentLevel is at least the tab's required level from settings;
 * element is first turned into an ESportTabEnum by its value.
 */
using System;
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public class EsportTabRestriction : BaseRestriction
	{
		public EsportTabRestriction()
		{
		}

		protected override bool PassRestriction<TEnum>(TEnum element)
		{
			var esportTab = (ESportTabEnum)Enum.ToObject(typeof(EsportState), element);

			return CurrentLevel >= Singleton<SettingsProvider>.Instance.LevelRestrictions.GetESportTabRequiredLevel(esportTab);
		}
	}
}
