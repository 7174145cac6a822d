/*
 * Parcel config read as strings and turned into ParcelType and ParcelOrigin enums by Initialize
 * through two fixed lookup tables. GachaName then builds a name from those enums. Initialize must
 * run before the enum properties or GachaName are read.
 */
using System;
using System.Collections.Generic;

namespace Scripts.Models.Settings.Parcels
{
    [Serializable]
    public class ParcelConfigModel
    {
        public ParcelType ParcelType { get; private set; }
        public ParcelOrigin ParcelOrigin { get; private set; }
        
        public string ID = string.Empty;
        public string Type = "Cardboard";
        public string Origin = string.Empty;

        private static readonly Dictionary<string, ParcelType> TypesMap = new Dictionary<string, ParcelType>
        {
            {"Cardboard", ParcelType.Cardboard},
            {"Wooden", ParcelType.Wooden},
            {"Steel", ParcelType.Steel},
            {"Golden", ParcelType.Golden}
        };

        private static readonly Dictionary<string, ParcelOrigin> OriginMap = new Dictionary<string, ParcelOrigin>
        {
            {"Mall", ParcelOrigin.Mall},
            {"Office", ParcelOrigin.Office},
            {"MusicFestival", ParcelOrigin.Festival}
        };

        /// <summary>
        /// The lookups are case-sensitive. A string missing from its table leaves the property at
        /// its previous value, so an empty Origin sets nothing.
        /// </summary>
        public void Initialize()
        {
            if (TypesMap.ContainsKey(Type))
            {
                ParcelType = TypesMap[Type];
            }

            if (OriginMap.ContainsKey(Origin))
            {
                ParcelOrigin = OriginMap[Origin];
            }
        }

        /// <summary>
        /// Formats the enum names, not the source strings: Type "Wooden" with Origin
        /// "MusicFestival" gives "GachaWoodenFestival", and with ParcelOrigin Undefined it gives
        /// "GachaWooden".
        /// </summary>
        public string GachaName
        {
            get
            {
                return ParcelOrigin == ParcelOrigin.Undefined
                    ? string.Format("Gacha{0}", ParcelType)
                    : string.Format("Gacha{0}{1}", ParcelType, ParcelOrigin);
            }
        }
    }
}
