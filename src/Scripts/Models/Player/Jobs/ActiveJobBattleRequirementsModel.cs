/*
 * Filter that a battle must pass for a job to count it: stage, difficulty and loot each match when
 * the requirement is null, empty or equal to the given value, and all three must match.
 */
using System;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class ActiveJobBattleRequirementsModel
    {
        public string Stage = string.Empty;
        public string Difficulty = string.Empty;
        public string Loot = string.Empty;

        public bool IsFitted(string stage, string difficulty, string loot)
        {
            bool isStageFitted = string.IsNullOrEmpty(Stage) || Stage == stage;
            bool isDifficultyFitted = string.IsNullOrEmpty(Difficulty) || Difficulty == difficulty;
            bool isLootFitted = string.IsNullOrEmpty(Loot) || Loot == loot;

            return isStageFitted && isDifficultyFitted && isLootFitted;
        }

        public override string ToString()
        {
            return string.Format("Stage: {0}, Difficulty: {1}, Loot: {2}", Stage, Difficulty, Loot);
        }
    }
}
