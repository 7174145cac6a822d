/*
 * SquadBonuses is the serialized list. Both queries read only bonusesById, which starts empty, so
 * ConvertListToDictionary must run after the list is filled, or the queries return empty lists.
 * The queries walk the dictionary's values.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Squad bonuses by ID. A duplicate ID is logged and the last one wins.
/// </summary>
[Serializable]
public class SquadBonusCollection
{
    public List<SquadBonusMatchModel> SquadBonuses = new List<SquadBonusMatchModel>();

    private Dictionary<string, SquadBonusMatchModel> bonusesById = new Dictionary<string, SquadBonusMatchModel>();

    public void ConvertListToDictionary()
    {
        bonusesById = new Dictionary<string, SquadBonusMatchModel>();
        foreach (SquadBonusMatchModel bonus in SquadBonuses)
        {
            if (bonusesById.ContainsKey(bonus.ID))
            {
                Logger.Log(LogMode.Error, LoggerLogType.Parsing, "same ID for squad bonus = ", bonus.ID, " override");
            }
            bonusesById[bonus.ID] = bonus;
        }
    }

    public List<SquadBonusMatchModel> FindAllCompatibleBonusForSquad(List<CharacterModel> _squad)
    {
        List<SquadBonusMatchModel> result = new List<SquadBonusMatchModel>();
        foreach (SquadBonusMatchModel bonus in bonusesById.Values)
        {
            // Match gives a fresh copy with Rarity set, or null. For example, a bonus with
            // MinCount 2 and a squad that has only one tagged member gives null, so the result
            // holds copies rather than the stored bonuses.
            SquadBonusMatchModel match = bonus.Match(_squad);
            if (match != null)
            {
                result.Add(match);
            }
        }
        return result;
    }

    /// <summary>
    /// Characters outside the selection that carry the tag of a bonus the selection already
    /// started to match.
    /// </summary>
    public List<CharacterModel> GetCharactersThatIncreaseSquadBonusMatching(List<CharacterModel> _playerCharacters, List<CharacterModel> _selected)
    {
        List<CharacterModel> result = new List<CharacterModel>();
        foreach (SquadBonusMatchModel bonus in bonusesById.Values)
        {
            // A bonus counts only if a selected character already carries its tag. HasTag returns
            // false for null slots.
            if (!_selected.Exists(bonus.HasTag))
            {
                continue;
            }
            foreach (CharacterModel character in _playerCharacters)
            {
                // Result.Contains stops a character that fits several bonuses from being added
                // twice. The ID test leaves out selected characters even when they are different
                // objects.
                if (bonus.HasTag(character) && !result.Contains(character) && !_selected.Exists(x => x != null && x.ID == character.ID))
                {
                    result.Add(character);
                }
            }
        }
        return result;
    }
}
