/*
 * Per-template flags for which of four difficulty indices are allowed, with a multiplier for each.
 * Both methods map 0 to 3 onto Easy, Normal, Hard and Nightmare.
 */
using System;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class JobDifficultiesModel
    {
        public bool Easy;
        public bool Normal;
        public bool Hard;
        public bool Nightmare;
        
        public float EasyMultiplier = 1;
        public float NormalMultiplier = 1;
        public float HardMultiplier = 1;
        public float NightmareMultiplier = 1;

        /// <summary>
        /// Needs both a known index and its flag set. Difficulty 2 with Hard false gives false, and
        /// any index outside 0 to 3 gives false.
        /// </summary>
        public bool IsAllowed(int difficulty)
        {
            if (difficulty == 0 && Easy)
            {
                return true;
            }
            
            if (difficulty == 1 && Normal)
            {
                return true;
            }
            
            if (difficulty == 2 && Hard)
            {
                return true;
            }
            if (difficulty == 3 && Nightmare)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Ignores the allow flags. An index outside 0 to 3 falls back to 1, the same value the
        /// multipliers default to.
        /// </summary>
        public float GetMultiplier(int difficulty)
        {
            if (difficulty == 0)
            {
                return EasyMultiplier;
            }
            
            if (difficulty == 1)
            {
                return NormalMultiplier;
            }            
            
            if (difficulty == 2)
            {
                return HardMultiplier;
            }
            
            if (difficulty == 3)
            {
                return NightmareMultiplier;
            }

            return 1;
        }
    }
}
