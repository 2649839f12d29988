namespace Garvibex
{
    /// <summary>
    /// The hub's Fire method for the leaderboard answers.
    /// </summary>
    public partial class EventSystem
    {
        public void FireRefreshRankEvent(object sender, RefreshRankArg arg)
        {
            if (RefreshRankHandler != null)
            {
                RefreshRankHandler(sender, arg);
            }
        }
    }
}
