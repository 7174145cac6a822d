/// <summary>
/// Health group of a destructible field object, chosen on its prefab.
/// </summary>
public enum SpriteDamagableGroup
{
    Default
}
