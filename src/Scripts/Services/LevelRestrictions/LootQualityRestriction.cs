/*
 * Passes a loot quality id when CurrentLevel reaches the required level that settings give for
 * that id.
 */
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public class LootQualityRestriction : BaseRestriction
	{
		public LootQualityRestriction()
		{
		}


		protected override bool PassIdRestriction(string id)
		{
			return CurrentLevel >= Singleton<SettingsProvider>.Instance.LevelRestrictions.GetLootQualityRequiredLevel(id);
		}
	}
}
