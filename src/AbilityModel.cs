/*
 * Holds an ability: its integer ID, a prefab id and the list of effects it carries. Its display
 * name is looked up through localization as ABILITY_NAME_ followed by the ID.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class AbilityModel
{
    public int ID;
    public string PrefabId;
    public List<AbilityEffectModel> effects;
    public AbilityModel() { }

    public AbilityModel(int _id, List<AbilityEffectModel> _effectsToSetup)
    {
        ID = _id;
        // The list is stored as given, so the caller and this model share it.
        effects = _effectsToSetup;
    }

    public string Name
    {
        get
        {
            return LocalizationProvider.GetString(string.Format("{0}{1}", StringKey.ABILITY_NAME_.ToString(), ID));
        }
    }
}
