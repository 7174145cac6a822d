/*
 * Groups a job's battle, character, parcel and eSport requirements. Each part starts empty, so the
 * battle and parcel filters accept anything by default. It also provides a readable dump and a
 * character list ordered by type.
 */
using System;
using System.Collections.Generic;

namespace Scripts.Models.Player.Jobs
{
    [Serializable]
    public class ActiveJobRequirementsModel
    {
        public ActiveJobBattleRequirementsModel Battle = new ActiveJobBattleRequirementsModel();
        public List<ActiveJobCharacterRequirementsModel> Characters = new List<ActiveJobCharacterRequirementsModel>();
        public ActiveJobParcelRequirementsModel Parcel = new ActiveJobParcelRequirementsModel();
        public string eSport = string.Empty;

        /// <summary>
        /// Each character is appended after a space, so a non-empty list starts with one.
        /// </summary>
        public override string ToString()
        {
            string characters = string.Empty;
            foreach (var character in Characters)
            {
                characters = characters + " " + character;
            }

            return string.Format("Battle: [{0}], Characters: [{1}], Parcel: {2}, eSport: {3}", Battle, characters, Parcel, eSport);
        }

        /// <summary>
        /// Orders requirements by Type group (ID, Rarity, Tag, empty, then null) and keeps list
        /// order within each group; a requirement with any other Type is left out of the result.
        /// </summary>
        public List<ActiveJobCharacterRequirementsModel> GetOrderedCharacters()
        {
            List<ActiveJobCharacterRequirementsModel> result = new List<ActiveJobCharacterRequirementsModel>();

            result.AddRange(GetOrderedCharacters("ID"));
            result.AddRange(GetOrderedCharacters("Rarity"));
            result.AddRange(GetOrderedCharacters("Tag"));
            result.AddRange(GetOrderedCharacters(string.Empty));
            result.AddRange(GetOrderedCharacters(null));

            return result;
        }

        /// <summary>
        /// Uses an exact, case-sensitive match; passing null selects only entries whose Type is
        /// null.
        /// </summary>
        private List<ActiveJobCharacterRequirementsModel> GetOrderedCharacters(string type)
        {
            List<ActiveJobCharacterRequirementsModel> result = new List<ActiveJobCharacterRequirementsModel>();

            for (int i = 0; i < Characters.Count; i++)
            {
                if (Characters[i].Type == type)
                {
                    result.Add(Characters[i]);
                }
            }

            return result;
        }
    }
}
