/*
 * One named loot table that draws a random number of entries from its drop table. Cache loads
 * DropTable into the private lottery and must run before GetRandom. GetRandom picks a count from
 * RewardCount and then asks the lottery for that many entries.
 */
using System;
using System.Collections.Generic;
using Scripts.Core.Types.Lottery;
using Scripts.Models.Settings.Jobs.Templates;

namespace Scripts.Models.Settings.Jobs.Loot
{
    [Serializable]
    public class JobsLootModel
    {
        public JobsLootModel()
        {
            DropTable = new JobsDropTableModel[0];
        }

        public void Cache()
        {
            lottery.Initialize(DropTable);
        }

        public string Name;
        public JobsDropTableModel[] DropTable;
        public IntervalModel RewardCount = new IntervalModel();

        private readonly LotteryModel<JobsDropTableModel> lottery = new LotteryModel<JobsDropTableModel>();

        public List<JobsDropTableModel> GetRandom()
        {
            var rewardCount = RewardCount.GetRandom();

            return lottery.GetRandomList(rewardCount);
        }
    }
}
