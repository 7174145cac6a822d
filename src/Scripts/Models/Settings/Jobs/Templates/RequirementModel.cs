/*
 * Lottery item carrying only a Name, which the draws return as a string.
 */
using System;
using Scripts.Core.Types.Lottery;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class RequirementModel : LotteryItemModel
    {
        public string Name = string.Empty;
    }
}
