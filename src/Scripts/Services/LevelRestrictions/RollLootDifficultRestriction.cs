/*
 * Passes a game difficulty when CurrentLevel is at least its required level from settings; element
 * is converted to GameDifficulty by value, and equal levels pass.
 */
using System;
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public class RollLootDifficultRestriction : BaseRestriction
	{
		public RollLootDifficultRestriction()
		{
		}


		protected override bool PassRestriction<TEnum>(TEnum element)
		{
			var difficulty = (GameDifficulty)Enum.ToObject(typeof(GameDifficulty), element);

			return CurrentLevel >= Singleton<SettingsProvider>.Instance.LevelRestrictions.GetGameDiffucultRequiredLevel(difficulty);
		}
	}
}
