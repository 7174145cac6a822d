/*
 * Maps a difficulty index to its configured skip price.
 */
using System;

namespace Scripts.Models.Settings.Jobs.Slot
{
    [Serializable]
    public class SkipPriceModel
    {
        public Cash Easy;
        public Cash Normal;
        public Cash Hard;
        public Cash Nightmare;

        /// <summary>
        /// Indices 0 to 3 select Easy, Normal, Hard and Nightmare in that order. Any other value,
        /// such as -1 or 4, yields new Cash(0, 0).
        /// </summary>
        public Cash GetPrice(int difficulty)
        {
            if (difficulty == 0)
            {
                return Easy;
            }
            
            if (difficulty == 1)
            {
                return Normal;
            }                            
            
            if (difficulty == 2)
            {
                return Hard;
            }                            
            
            if (difficulty == 3)
            {
                return Nightmare;
            }

            return new Cash(0, 0);
        }
    }
}
