/*
 * Lottery item naming one character requirement by Type and Value, both defaulting to empty
 * strings.
 */
using System;
using Scripts.Core.Types.Lottery;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class CharacterRequirementModel : LotteryItemModel
    {
        public string Type = string.Empty;
        public string Value = string.Empty;
    }
}
