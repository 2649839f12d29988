namespace Garvibex.UI
{
    /// <summary>
    /// The leaderboard tabs, in toggle order (RankPanel casts the toggle index).
    /// </summary>
    public enum RankType
    {
        Friend = 1,
        World = 2,
    }
}
