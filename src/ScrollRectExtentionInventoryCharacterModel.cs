/// <summary>
/// Scroll list of CharacterModel shown by InventoryCharacterCardItem.
/// </summary>
public class ScrollRectExtentionInventoryCharacterModel : ScrollRectExtention<CharacterModel, InventoryCharacterCardItem>
{
}
