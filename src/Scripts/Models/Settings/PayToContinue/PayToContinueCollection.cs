/*
 * Looks up pay-to-continue prices in three steps: by loot name, then by difficulty name, then by
 * try count into a price array. Prepare on the collection builds the loot dictionary and calls
 * Prepare on each loot model to build its difficulty dictionary, so it must run before any price
 * query. A missing loot or difficulty is logged and yields a default Cash.
 */
using System;
using System.Collections.Generic;
using Scripts.Models.Settings.Jobs.Slot;
using UnityEngine;

namespace Scripts.Models.Settings.PayToContinue
{
    [Serializable]
    public class PayToContinueCollection
    {
        public List<PayToContinueLootModel> PayToContinue;

        private Dictionary<string, PayToContinueLootModel> payToContinueLootModelDictionary;

        public PayToContinueCollection()
        {
            PayToContinue = new List<PayToContinueLootModel>();
        }

        /// <summary>
        /// Rebuilds from scratch. A repeated Loot name is logged and the later model wins, and
        /// every model, replaced or not, still gets its own Prepare call.
        /// </summary>
        public void Prepare()
        {
            payToContinueLootModelDictionary = new Dictionary<string, PayToContinueLootModel>();
            foreach (var pay in PayToContinue)
            {
                pay.Prepare();
                if (payToContinueLootModelDictionary.ContainsKey(pay.Loot))
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same Loot for PayToContinueCollection = ",
                        pay.Loot, " override");
                    payToContinueLootModelDictionary[pay.Loot] = pay;
                }
                else
                {
                    payToContinueLootModelDictionary.Add(pay.Loot, pay);
                }
            }
        }

        public Cash GetPriceForLootDifficulty(string loot, string difficulty, int tryCount)
        {
            if (payToContinueLootModelDictionary.ContainsKey(loot))
            {
                return payToContinueLootModelDictionary[loot].GetPriceForDifficulty(difficulty,tryCount);
            }
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "PayToContionue: ", loot, " not found ");
            return new Cash();
        }
    }

    [Serializable]
    public class PayToContinueLootModel
    {
        public PayToContinueLootModel()
        {
            PriceForLoots = new List<PayToContinueModel>();
        }
        /// <summary>
        /// Applies the same rule one level down: a repeated Difficulty is logged and the later
        /// price list replaces the earlier one.
        /// </summary>
        public void Prepare()
        {
            priceForLootsDictionary = new Dictionary<string, PayToContinueModel>();
            foreach (var priceForLoot in PriceForLoots)
            {
                if (priceForLootsDictionary.ContainsKey(priceForLoot.Difficulty))
                {
                    Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same Loot for PayToContionueLootModel = ",
                        priceForLoot.Difficulty, " override");
                    priceForLootsDictionary[priceForLoot.Difficulty] = priceForLoot;
                }
                else
                {
                    priceForLootsDictionary.Add(priceForLoot.Difficulty, priceForLoot);
                }
            }
        }

        public Cash GetPriceForDifficulty(string difficulty, int tryCount)
        {
            if (priceForLootsDictionary.ContainsKey(difficulty))
            {
                return priceForLootsDictionary[difficulty].GetPrice(tryCount);
            }
            Logger.Log(LogMode.Error, LoggerLogType.Parsing, "PayToContionue: ", Loot, " not found difficulty " , difficulty);
            return new Cash();
        }

        public string Loot;
        public List<PayToContinueModel> PriceForLoots;
        /// <summary>
        /// Filled only by Prepare, so it stays null until Prepare runs.
        /// </summary>
        public Dictionary<string, PayToContinueModel> priceForLootsDictionary;

    }
    [Serializable]
    public class PayToContinueModel
    {
        public string Difficulty;
        public Cash[] Prices;

        /// <summary>
        /// tryCount is a 0-based index, unlike the 1-based count in ReRollCollection. Prices [p0,
        /// p1, p2] give p0 for 0, p1 for 1 and p2 for 7, because indices past the end clamp to the
        /// last price. A null or empty array gives a default Cash.
        /// </summary>
        public Cash GetPrice(int tryCount)
        {
            if (Prices != null && Prices.Length > 0)
            {
                if (tryCount < Prices.Length)
                {
                    return Prices[tryCount];
                }
                return Prices[Prices.Length-1];
                
            }
            return new Cash();
        }
    }
}
