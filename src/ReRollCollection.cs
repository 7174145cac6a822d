/*
 * Picks a re-roll price from a configured array by attempt number.
 */
using System;
using Scripts.Models.Settings.Jobs.Slot;
using UnityEngine;

[Serializable]
public class ReRollCollection
{
    public Cash[] ReRollCoinPrice;

    /// <summary>
    /// _tryCount is 1-based and expected to be 1 or more. With three prices, try 1 gives the first
    /// and try 5 clamps to the last. A null or empty array gives a default Cash.
    /// </summary>
    public Cash GetReRollTryPrice(int _tryCount)
    {
        int priceIndex = _tryCount - 1;
        if (ReRollCoinPrice != null && ReRollCoinPrice.Length > 0)
        {
            if (priceIndex < ReRollCoinPrice.Length)
            {
                return ReRollCoinPrice[priceIndex];
            }
            return ReRollCoinPrice[ReRollCoinPrice.Length - 1];
        }
        else
        {
            return new Cash();
        }
    }
}
