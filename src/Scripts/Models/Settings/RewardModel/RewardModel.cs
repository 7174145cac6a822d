/*
 * Serializable reward entry. Its ToString renders, for example, Type 'Gold' with an empty Subtype
 * and Value 5 as 'Reward: Gold: x5'.
 */
using System;
using UnityEngine;

namespace Scripts.Models.Settings.RewardModel
{
    [Serializable]
    public class RewardModel
    {
        public int Value;

        public string Type = string.Empty;

        public string Subtype = string.Empty;

        public override string ToString()
        {
            return string.Format("Reward: {0}:{1} x{2}", Type, Subtype, Value);
        }
    }
}
