namespace Garvibex.UI
{
    /// <summary>
    /// The state of a reward shown in the UI.
    /// </summary>
    public enum UIRewardType
    {
        None = 0,
        InProgress = 1,
        CanReward = 2,
        Complete = 3,
    }
}
