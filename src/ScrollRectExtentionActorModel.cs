/// <summary>
/// Scroll list of CharacterCardItemModel shown by SelectCharacterCardItem.
/// </summary>
public class ScrollRectExtentionActorModel : ScrollRectExtention<CharacterCardItemModel, SelectCharacterCardItem>
{
}
