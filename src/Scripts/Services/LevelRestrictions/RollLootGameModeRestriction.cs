/*
 * Passes a game mode when CurrentLevel is at least its required level from settings; element is
 * converted to GameObjective by value, and equal levels pass.
 */
using System;
using Scripts.Core.Types;

namespace Scripts.Services.LevelRestrictions
{
	public class RollLootGameModeRestriction : BaseRestriction
	{
		public RollLootGameModeRestriction()
		{
		}


		protected override bool PassRestriction<TEnum>(TEnum element)
		{
			var gameObjective = (GameObjective)Enum.ToObject(typeof(GameObjective), element);

			return CurrentLevel >= Singleton<SettingsProvider>.Instance.LevelRestrictions.GetGameModeRequiredLevel(gameObjective);
		}
	}
}
