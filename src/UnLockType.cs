namespace Garvibex
{
    /// <summary>
    /// How the next level scene unlocks (UnLockLevelData column 2); None is 0.
    /// </summary>
    public enum UnLockType
    {
        None = 0,
        Auto,
        NeedRequest,
    }
}
