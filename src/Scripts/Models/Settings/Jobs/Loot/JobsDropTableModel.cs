/*
 * Lottery item describing one job loot entry by type, subtype and a Value interval.
 */
using System;
using Scripts.Core.Types.Lottery;

namespace Scripts.Models.Settings.Jobs.Loot
{
    [Serializable]
    public class JobsDropTableModel : LotteryItemModel
    {
        public string Type;
        public string Subtype;
        public IntervalModel Value;
    }
}
