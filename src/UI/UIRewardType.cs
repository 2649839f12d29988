namespace Garvibex.UI
{
    /// <summary>
    /// The state of a reward shown in the UI; lists sort claimable rows first.
    /// </summary>
    public enum UIRewardType
    {
        None = 0,
        CanReward = 1,
        InProgress = 2,
        Complete = 3,
    }
}
