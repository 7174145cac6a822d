/*
 * Draws the battle part of a job's requirements: one stage, one difficulty and one loot name, each
 * from its own lottery over a serialized RequirementModel array. Initialize must load the arrays
 * into the lotteries before GetActiveJobRequirements, which builds a fresh result on each call. A
 * null draw becomes an empty string.
 */
using System;
using Scripts.Core.Types.Lottery;
using Scripts.Models.Player.Jobs;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class JobTemplateBattleModel
    {
        public void Initialize()
        {
            stagesLottery.Initialize(Stages);
            difficultiesLottery.Initialize(Difficulties);
            lootsLottery.Initialize(Loots);
        }

        /// <summary>
        /// These default to empty arrays, so an object built without config data hands its lottery
        /// an empty array, not null.
        /// </summary>
        public RequirementModel[] Stages = new RequirementModel[0];
        public RequirementModel[] Difficulties = new RequirementModel[0];
        public RequirementModel[] Loots = new RequirementModel[0];
        
        private readonly LotteryModel<RequirementModel> stagesLottery = new LotteryModel<RequirementModel>();
        private readonly LotteryModel<RequirementModel> difficultiesLottery = new LotteryModel<RequirementModel>();
        private readonly LotteryModel<RequirementModel> lootsLottery = new LotteryModel<RequirementModel>();

        public ActiveJobBattleRequirementsModel GetActiveJobRequirements()
        {
            return new ActiveJobBattleRequirementsModel
            {
                Stage = GetStage(),
                Difficulty = GetDifficulty(),
                Loot = GetLoot()
            };
        }

        private string GetStage()
        {
            // Only the drawn item's Name is kept, and a null draw maps to string.Empty, as in the
            // two methods below.
            var stage = stagesLottery.GetRandom();

            return stage == null ? string.Empty : stage.Name;
        }

        private string GetDifficulty()
        {
            var difficulty = difficultiesLottery.GetRandom();

            return difficulty == null ? string.Empty : difficulty.Name;
        }

        private string GetLoot()
        {
            var lootLevel = lootsLottery.GetRandom();

            return lootLevel == null ? string.Empty : lootLevel.Name;
        }
    }
}
