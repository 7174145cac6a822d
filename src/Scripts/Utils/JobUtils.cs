/*
 * Builds the localized, dash-bulleted description text for an active job. GetDescription formats
 * the job's description with its objective value as the first bullet. It then appends bullets for
 * character, battle, parcel and eSport requirements, in that fixed order. Each helper returns an
 * empty string when nothing applies. Raw requirement values are turned into localization keys
 * through lookup tables, and unmapped values are used as keys themselves, sometimes after
 * upper-casing or underscore-casing.
 */
using System.Collections.Generic;
using Scripts.Core.Types;
using Scripts.Models.Player.Jobs;
using Scripts.PlayerData.Jobs;

namespace Scripts.Utils
{
    public static class JobUtils
    {
        private static string Dash = "- ";
        /// <summary>
        /// Each bullet after the first starts on its own line, while the first bullet uses Dash
        /// alone.
        /// </summary>
        private static string DashNewLine = $"\n{Dash}";

        private static readonly Dictionary<string, StringKey> DifficultyMap = new Dictionary<string, StringKey>()
        {
            {"Easy", StringKey.DIFFICULTY_EASY},
            {"Normal", StringKey.DIFFICULTY_NORMAL},
            {"Hard", StringKey.DIFFICULTY_HARD},
            {"Nightmare", StringKey.DIFFICULTY_NIGHTMARE}
        };

        /// <summary>
        /// The lookup is case-sensitive, so both capitalizations of the three income labels are
        /// listed and map to the same keys. Any other spelling falls through and is used as a key
        /// itself.
        /// </summary>
        private static readonly Dictionary<string, string> LootMap = new Dictionary<string, string>()
        {
            {"Low Income", "ROLL_LOOT_MODEL_NAME_0"},
            {"Middle Class", "ROLL_LOOT_MODEL_NAME_1"},
            {"Upper Class", "ROLL_LOOT_MODEL_NAME_2"},
            {"Low income", "ROLL_LOOT_MODEL_NAME_0"},
            {"Middle class", "ROLL_LOOT_MODEL_NAME_1"},
            {"Upper class", "ROLL_LOOT_MODEL_NAME_2"},
            {"1%", "ROLL_LOOT_MODEL_NAME_3"},
        };

        private static readonly Dictionary<string, StringKey> RarityMap = new Dictionary<string, StringKey>()
        {
            {"Basic", StringKey.RARITY_0},
            {"LowKey", StringKey.RARITY_1},
            {"Boujee", StringKey.RARITY_2},
            {"GOAT", StringKey.RARITY_3},
        };

        /// <summary>
        /// The eSport tiers reuse the rarity string keys, so tiers 1 to 4 display with the same
        /// words as rarities 0 to 3.
        /// </summary>
        private static readonly Dictionary<string, StringKey> ESportMap = new Dictionary<string, StringKey>()
        {
            {"ESport_1", StringKey.RARITY_0},
            {"ESport_2", StringKey.RARITY_1},
            {"ESport_3", StringKey.RARITY_2},
            {"ESport_4", StringKey.RARITY_3},
        };

        /// <summary>
        /// Returns an empty string for a null job. Requirements, and its Parcel, must be non-null,
        /// because the helpers dereference them directly.
        /// </summary>
        public static string GetDescription(ActiveJobModel activeJob)
        {
            if(activeJob == null)
            {
                return string.Empty;
            }
            // The localized description is a format template that ObjectiveValue fills. For
            // example, a template "Win {0} battles" with value 3 gives "- Win 3 battles".
            string text = string.Format(Dash + LocalizationProvider.GetString(activeJob.Description), activeJob.ObjectiveValue);
            text += GetCharactersRequirements(activeJob);
            text += GetBattleRequirements(activeJob);
            text += GetParcelRequirements(activeJob);
            text += GetEsportRequirements(activeJob);

            return text;
        }

        /// <summary>
        /// Characters are listed only for objectives in three groups, and each group has its own
        /// wording. Collecting or upgrading uses plain characters. Victory, eSport, win-streak and
        /// ongoing-cash goals use characters in the squad. Boss, enemy and single-game cash goals
        /// use characters alive. Any other objective yields nothing, even when characters are
        /// required.
        /// </summary>
        private static string GetCharactersRequirements(ActiveJobModel activeJob)
        {
            string text = string.Empty;
            List<ActiveJobCharacterRequirementsModel> characters = activeJob.Requirements.Characters;
            if (characters == null || characters.Count == 0)
            {
                return text;
            }

            if (activeJob.Objective == ObjectiveType.CollectCharacters || activeJob.Objective == ObjectiveType.UpgradeCharacters)
            {
                text += GetCharactersInfo(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_CHARACTERS), characters);
            }
            else if (activeJob.Objective == ObjectiveType.eSportsParticipation || activeJob.Objective == ObjectiveType.eSportsVictories ||
                     activeJob.Objective == ObjectiveType.AchieveVictories || activeJob.Objective == ObjectiveType.EarnCashInGameOngoing ||
                     activeJob.Objective == ObjectiveType.WinStreak)
            {
                text += GetCharactersInfo(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_CHARACTERS_IN_SQUAD), characters);
            }
            else if (activeJob.Objective == ObjectiveType.DefeatBoss || activeJob.Objective == ObjectiveType.DefeatEnemiesOngoing ||
                     activeJob.Objective == ObjectiveType.DefeatEnemiesSingleGame || activeJob.Objective == ObjectiveType.EarnCashSingleGame)
            {
                text += GetCharactersInfo(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_CHARACTERS_ALIVE), characters);
            }
            
            return text;
        }

        /// <summary>
        /// Produces one bullet per requirement by inserting a display name into reqText.
        /// Requirements whose Type is not "ID", "Rarity" or "Tag" are skipped.
        /// </summary>
        private static string GetCharactersInfo(string reqText, List<ActiveJobCharacterRequirementsModel> characters)
        {
            string text = string.Empty;
            for (int i = 0; i < characters.Count; i++)
            {
                ActiveJobCharacterRequirementsModel character = characters[i];
                if(character.Type == "ID")
                {
                    // Resolves the actor at level 0 only to get its job name. When no actor
                    // matches, the raw value is localized instead.
                    ActorModel model = SettingsProvider.Instance.Actors.GetActorModelByIdAndLevel(character.Value, 0);
                    string characterName = model != null ? model.GetJobName() : LocalizationProvider.GetString(character.Value);
                    text += $"{DashNewLine}{string.Format(reqText, characterName)}";
                }
                else if (character.Type == "Rarity")
                {
                    string rarity = RarityMap.ContainsKey(character.Value) ? LocalizationProvider.GetString(RarityMap[character.Value]) : LocalizationProvider.GetString(character.Value);
                    text += $"{DashNewLine}{string.Format(reqText, rarity)}";
                }
                else if (character.Type == "Tag")
                {
                    // Tags have no table: the upper-cased value is the key.
                    text += $"{DashNewLine}{string.Format(reqText, LocalizationProvider.GetString(character.Value.ToUpper()))}";
                }
            }

            return text;
        }

        /// <summary>
        /// Adds up to three bullets, for stage, difficulty and loot, in that order. Each is added
        /// only when its field is non-empty, and a null battle block gives an empty string.
        /// </summary>
        private static string GetBattleRequirements(ActiveJobModel activeJob)
        {
            string text = string.Empty;
            ActiveJobBattleRequirementsModel battle = activeJob.Requirements.Battle;
            if(battle != null)
            {
                if (!string.IsNullOrEmpty(battle.Stage))
                {
                    // Stage names are not mapped. Their key comes from TextUtils.ToUnderscoreCase
                    // applied to the raw stage name.
                    text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_STAGE), LocalizationProvider.GetString(TextUtils.ToUnderscoreCase(battle.Stage)))}";
                }
                if (!string.IsNullOrEmpty(battle.Difficulty))
                {
                    string difficulty = DifficultyMap.ContainsKey(battle.Difficulty) ? LocalizationProvider.GetString(DifficultyMap[battle.Difficulty]) : LocalizationProvider.GetString(battle.Difficulty);
                    text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_DIFFICULTY), difficulty)}";
                }
                if (!string.IsNullOrEmpty(battle.Loot))
                {
                    string loot = LootMap.ContainsKey(battle.Loot) ? LocalizationProvider.GetString(LootMap[battle.Loot]) : LocalizationProvider.GetString(battle.Loot);
                    text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_LOOT), loot)}";
                }
            }

            return text;
        }

        /// <summary>
        /// Parcel must be non-null here. The parcel type is upper-cased to form its key, while the
        /// origin goes through ToUnderscoreCase.
        /// </summary>
        private static string GetParcelRequirements(ActiveJobModel activeJob)
        {
            string text = string.Empty;
            ActiveJobParcelRequirementsModel parcel = activeJob.Requirements.Parcel;
            if (!string.IsNullOrEmpty(parcel.Type))
            {
                string parcelType = LocalizationProvider.GetString(parcel.Type.ToUpper());
                text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_PARCEL_TYPE), parcelType)}";
            }
            if (!string.IsNullOrEmpty(parcel.Origin))
            {
                string origin = LocalizationProvider.GetString(TextUtils.ToUnderscoreCase(parcel.Origin));
                text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_PARCEL_ORIGIN), origin)}";
            }

            return text;
        }

        /// <summary>
        /// Adds one bullet for the eSport tier, translated through ESportMap when it is listed and
        /// otherwise used directly as a key.
        /// </summary>
        private static string GetEsportRequirements(ActiveJobModel activeJob)
        {
            string text = string.Empty;
            string eSport = activeJob.Requirements.eSport;
            if (!string.IsNullOrEmpty(eSport))
            {
                string req = ESportMap.ContainsKey(eSport) ? LocalizationProvider.GetString(ESportMap[eSport]) : LocalizationProvider.GetString(eSport);
                text += $"{DashNewLine}{string.Format(LocalizationProvider.GetString(StringKey.JOBS_REQUIREMENTS_ESPORT), req)}";
            }

            return text;
        }
    }
}
