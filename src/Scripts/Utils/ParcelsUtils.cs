/*
 * Groups parcels by their visual variant and totals their counts. PackParcelsByType looks up each
 * parcel's config by container name, maps its ParcelType to a sprite name, and sums the counts per
 * name. PackParcelSpritesByType then replaces those names with loaded reward sprites.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using UnityEngine;

namespace Scripts.Utils
{
    public static class ParcelsUtils
    { 
        public static Dictionary<Sprite, int> PackParcelSpritesByType(List<ParcelModel> parcels)
        {
            Dictionary<Sprite, int> usedParcels = new Dictionary<Sprite, int>();
            Dictionary<string, int> dataByType = PackParcelsByType(parcels);
            foreach (KeyValuePair<string, int> data in dataByType)
            {
                // If two names resolve to the same Sprite, the later entry overwrites the earlier
                // count instead of adding to it.
                usedParcels[ResourcesManager.GetRewardSprite(data.Key)] = data.Value;
            }

            return usedParcels;
        }

        public static Dictionary<string, int> PackParcelsByType(List<ParcelModel> parcels)
        {
            Dictionary<string, int> usedParcels = new Dictionary<string, int>();
            for (int i = 0; i < parcels.Count; i++)
            {
                var config = SettingsProvider.Instance.ParcelsConfig.GetConfig(parcels[i].ContainerName);
                var sprite = GetParcelSprite(config.ParcelType);

                // For example, two wooden parcels with counts 2 and 3 give {"ParcelWooden": 5}.
                if (usedParcels.ContainsKey(sprite))
                {
                    usedParcels[sprite] += parcels[i].count;
                }
                else
                {
                    usedParcels[sprite] = parcels[i].count;
                }
            }

            return usedParcels;
        }

        /// <summary>
        /// Wooden, Steel and Golden have their own names, and every other type falls back to
        /// cardboard.
        /// </summary>
        public static string GetParcelSprite(ParcelType type)
        {
            if (type == ParcelType.Wooden)
            {
                return "ParcelWooden";
            }
            else if (type == ParcelType.Steel)
            {
                return "ParcelSteel";
            } 
            else if (type == ParcelType.Golden)
            {
                return "ParcelGolden";
            }

            return "ParcelCardboard";
        }
    }
}
