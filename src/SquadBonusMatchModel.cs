using System;
using System.Collections.Generic;

/// <summary>
/// A squad bonus that holds when at least MinCount squad members carry Tag. A matched copy keeps
/// the lowest rarity among those members.
/// </summary>
[Serializable]
public class SquadBonusMatchModel
{
    public string ID;
    public string Tag;
    public int MinCount = 1;
    public float Power;
    public List<AbilityEffectModel> Effects = new List<AbilityEffectModel>();
    public LootUpdateBonusModel LootUpdate;

    public ActorRarity Rarity { get; private set; }

    /// <summary>
    /// Null when no loot key is set.
    /// </summary>
    public LootUpdateBonusModel LootUpdateBonusModel
    {
        get
        {
            return LootUpdate != null && !string.IsNullOrEmpty(LootUpdate.DropLootKeyUpdate) ? LootUpdate : null;
        }
    }

    public float GetSquadBonusMatchPower()
    {
        return Power;
    }

    public void ApplyBonusToActor(ActorModel _actor)
    {
        foreach (AbilityEffectModel effect in Effects)
        {
            effect.ApplyEffectToModelSqaudBonus(_actor);
        }
    }

    public bool HasTag(CharacterModel _character)
    {
        return _character != null && Array.IndexOf(_character.SettingsActorModel.Tags, Tag) >= 0;
    }

    /// <summary>
    /// Returns a copy with Rarity set, or null when fewer than MinCount members carry Tag. Null
    /// slots in the squad are skipped.
    /// </summary>
    public SquadBonusMatchModel Match(List<CharacterModel> _squad)
    {
        int count = 0;
        ActorRarity rarity = ActorRarity.Basic;
        foreach (CharacterModel character in _squad)
        {
            if (HasTag(character))
            {
                ActorRarity characterRarity = character.SettingsActorModel.Rarity;
                if (count == 0 || characterRarity < rarity)
                {
                    rarity = characterRarity;
                }
                count++;
            }
        }

        if (count < MinCount)
        {
            return null;
        }

        SquadBonusMatchModel match = (SquadBonusMatchModel)MemberwiseClone();
        match.Rarity = rarity;
        return match;
    }
}
