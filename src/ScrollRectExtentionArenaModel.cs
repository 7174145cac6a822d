/// <summary>
/// Scroll list of CharacterCollectionModel shown by InventoryArenaView.
/// </summary>
public class ScrollRectExtentionArenaModel : ScrollRectExtention<CharacterCollectionModel, InventoryArenaView>
{
}
