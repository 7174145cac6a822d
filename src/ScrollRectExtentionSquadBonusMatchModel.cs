/// <summary>
/// Scroll list of SquadBonusMatchModel shown by SquadBonusMatcElement.
/// </summary>
public class ScrollRectExtentionSquadBonusMatchModel : ScrollRectExtention<SquadBonusMatchModel, SquadBonusMatcElement>
{
}
