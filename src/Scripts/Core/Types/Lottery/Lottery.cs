/*
 * Picks weighted random items. Initialize gives each item a cumulative range sized by its Chance.
 * GetRandom draws a number up to the sum and returns the item whose range holds it. GetRandomList
 * draws several distinct items by repeating this over a shrinking list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Scripts.Core.Types.Lottery
{
    [Serializable]
    public class LotteryItemModel
    {
        public float Chance;

        private float minChance;
        private float maxChance;

        public void Initialize(float min, float max)
        {
            minChance = min;
            maxChance = max;
        }

        public bool IsChance(float ch)
        {
            // Ranges are open at the bottom, so a draw of exactly 0 matches nothing, and an item
            // with zero Chance never matches.
            return ch > minChance && ch <= maxChance;
        }
    }

    public class LotteryModel<T> where T : LotteryItemModel
    {
        public T[] Items { get; private set; }
        private float chanceSum = 0;

        public void Initialize(T[] items)
        {
            Items = items;
            chanceSum = 0;
            for (int i = 0; i < Items.Length; i++)
            {
                var prevSum = chanceSum;
                chanceSum = chanceSum + Items[i].Chance;
                // Chances 1 and 3 give the ranges (0,1] and (1,4].
                Items[i].Initialize(prevSum, chanceSum);
            }
        }

        public T GetRandom()
        {
            if (Items == null || Items.Length == 0) return null;
            var randomNumber = UnityEngine.Random.Range(0f, chanceSum);
            for (int i = 0; i < Items.Length; i++)
            {
                if (Items[i].IsChance(randomNumber))
                {
                    return Items[i];
                }
            }
            // Covers a draw of exactly 0, which no range holds.
            return Items[0];
        }

        public List<T> GetRandomList(int count)
        {
            var output = new List<T>();
            if (Items == null || Items.Length == 0) return output;
            var itemsList = Items.ToList();
            var lottery = new LotteryModel<T>();

            for (int i = 0; i < count; i++)
            {
                lottery.Initialize(itemsList.ToArray());
                var randomItem = lottery.GetRandom();
                if (randomItem != null)
                {
                    output.Add(randomItem);
                    // Once the list is empty, further draws return null and add nothing, so the
                    // result is never longer than Items.
                    itemsList.Remove(randomItem);
                }
            }
            // The inner lottery overwrote the shared items' ranges; this restores them for the
            // full set.
            Initialize(Items);
            return output;
        }
    }
}
