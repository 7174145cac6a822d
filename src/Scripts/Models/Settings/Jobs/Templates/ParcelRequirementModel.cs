/*
 * Lottery item naming a parcel requirement by Type and Origin strings, both defaulting to empty.
 */
using System;
using Scripts.Core.Types.Lottery;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class ParcelRequirementModel : LotteryItemModel
    {
        public string Type = string.Empty;
        public string Origin = string.Empty;
    }
}
