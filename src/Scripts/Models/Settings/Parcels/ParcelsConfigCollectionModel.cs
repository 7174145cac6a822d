/*
 * Indexes parcel configs by ID and answers config, type, origin and presence queries, with
 * fallbacks for unknown IDs. ConvertToDictionary initializes each config and must run first.
 * Before it runs the dictionary is empty, so every ID takes the fallback path.
 */
using System;
using System.Collections.Generic;

namespace Scripts.Models.Settings.Parcels
{
    [Serializable]
    public class ParcelsConfigCollectionModel
    {
        public List<ParcelConfigModel> Parcels = new List<ParcelConfigModel>();

        private readonly Dictionary<string, ParcelConfigModel> parcelsDictionary 
            = new Dictionary<string, ParcelConfigModel>();
        
        public void ConvertToDictionary()
        {
            parcelsDictionary.Clear();

            for (var i = 0; i < Parcels.Count; i++)
            {
                Parcels[i].Initialize();
                
                // A repeated ID keeps the last config.
                parcelsDictionary[Parcels[i].ID] = Parcels[i];
            }
        }

        public ParcelConfigModel GetConfig(string id)
        {
            if (parcelsDictionary.ContainsKey(id))
            {
                return parcelsDictionary[id];
            }
            
            // This model is not added to the dictionary, so a later ContainsId for the same id is
            // still false. Its default Type of Cardboard matches the fallback in GetType.
            var defaultModel = new ParcelConfigModel{ID = id};
            defaultModel.Initialize();

            return defaultModel;
        }

        /// <summary>
        /// Overloads object.GetType with a string parameter; the parameterless call still returns
        /// the runtime type.
        /// </summary>
        public ParcelType GetType(string id)
        {
            if (parcelsDictionary.ContainsKey(id))
            {
                return parcelsDictionary[id].ParcelType;
            }

            return ParcelType.Cardboard;
        }

        public ParcelOrigin GetOrigin(string id)
        {
            if (parcelsDictionary.ContainsKey(id))
            {
                return parcelsDictionary[id].ParcelOrigin;
            }

            return ParcelOrigin.Undefined;
        }

        public bool ContainsId(string id)
        {
            return parcelsDictionary.ContainsKey(id);
        }
    }
}
