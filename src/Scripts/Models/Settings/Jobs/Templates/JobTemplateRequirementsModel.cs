/*
 * Turns a template's requirement settings into one randomly drawn set of active job requirements:
 * characters, battle stage, difficulty and loot, a parcel, and an eSport name. Initialize loads
 * the battle, parcel and eSport lotteries and must run before GetActiveJobRequirements. The
 * character lottery is rebuilt on every call because its pool depends on the character count
 * drawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scripts.Core.Types.Lottery;
using Scripts.Models.Player.Jobs;
using Scripts.Models.Settings.Jobs.Loot;
using UnityEngine;

namespace Scripts.Models.Settings.Jobs.Templates
{
    [Serializable]
    public class JobTemplateRequirementsModel
    {
        public JobTemplateBattleModel Battle = new JobTemplateBattleModel();
        public CharacterRequirementModel[] Characters = new CharacterRequirementModel[0];
        public ParcelRequirementModel[] Parcels = new ParcelRequirementModel[0];
        
        public RequirementModel[] eSports = new RequirementModel[0];

        public IntervalModel CharactersCount = new IntervalModel();

        private readonly LotteryModel<ParcelRequirementModel> parcelsLottery = new LotteryModel<ParcelRequirementModel>();
        private readonly LotteryModel<RequirementModel> eSportLottery = new LotteryModel<RequirementModel>();

        public void Initialize()
        {
            Battle.Initialize();
            
            parcelsLottery.Initialize(Parcels);
            eSportLottery.Initialize(eSports);
        }

        public ActiveJobRequirementsModel GetActiveJobRequirements()
        {
            // The drawn count decides two things: whether empty-Type characters are filtered out,
            // and how many entries GetRandomList is asked for.
            var charactersCount = CharactersCount.GetRandom();

            var characters = CleanCharacters(charactersCount);

            var lottery = new LotteryModel<CharacterRequirementModel>();
            lottery.Initialize(characters);
            
            var drawnCharacters = lottery.GetRandomList(charactersCount);

            var characterRequirements =
                new List<ActiveJobCharacterRequirementsModel>();

            // Loops over what the lottery actually returned and copies Type and Value into new
            // active requirement objects, so the template's own entries are never handed out.
            for (var i = 0; i < drawnCharacters.Count; i++)
            {
                characterRequirements.Add(new ActiveJobCharacterRequirementsModel
                {
                    Type = drawnCharacters[i].Type,
                    Value = drawnCharacters[i].Value
                });
            }

            var requirements = new ActiveJobRequirementsModel
            {
                Characters = characterRequirements,
                Battle = Battle.GetActiveJobRequirements(),
                Parcel = GetParcel(),
                eSport = GeteSport()
            };

            return requirements;
        }

        /// <summary>
        /// Always returns a new object. When the parcel draw is null, its Type and Origin stay at
        /// that model's defaults.
        /// </summary>
        private ActiveJobParcelRequirementsModel GetParcel()
        {
            var parcel = new ActiveJobParcelRequirementsModel();
            
            var parcelRequirement = parcelsLottery.GetRandom();

            if (parcelRequirement != null)
            {
                parcel.Type = parcelRequirement.Type;
                parcel.Origin = parcelRequirement.Origin;
            }

            return parcel;
        }

        private string GeteSport()
        {
            var eSport = eSportLottery.GetRandom();

            return eSport == null ? string.Empty : eSport.Name;
        }

        /// <summary>
        /// For a count above 1, returns a new array without entries whose Type is null or empty;
        /// otherwise returns Characters itself. Types ["", "A", "B"] with count 2 give [A, B],
        /// while count 1 keeps all three, so the single draw may be the empty-Type entry.
        /// </summary>
        private CharacterRequirementModel[] CleanCharacters(int count)
        {
            if (count > 1)
            {
                var results = new List<CharacterRequirementModel>();

                for (var i = 0; i < Characters.Length; i++)
                {
                    if (!string.IsNullOrEmpty(Characters[i].Type))
                    {
                        results.Add(Characters[i]);
                    }
                }

                return results.ToArray();
            }

            return Characters;
        }
    }
}
