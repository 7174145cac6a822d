/// <summary>
/// Holds a card's character plus its highlight and other-battle selection flags.
/// </summary>
public class CharacterCardItemModel
{
    public CharacterModel characterModel;
    public bool isHighlighted;
    public bool isSelectInOtherBattle;
}
