/// <summary>
/// Scroll list of LeaderboardItemModel shown by LeaderboardItemView.
/// </summary>
public class ScrollRectExtentionLeaderboardModel : ScrollRectExtention<LeaderboardItemModel, LeaderboardItemView>
{
}
