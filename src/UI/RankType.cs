namespace Garvibex.UI
{
    /// <summary>
    /// The leaderboard tab; the numbers are the 1-based tab index.
    /// </summary>
    public enum RankType
    {
        Friend = 1,
        World = 2,
    }
}
