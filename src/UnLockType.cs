namespace Garvibex
{
    /// <summary>
    /// How the next area opens once its levels are reached (UnLockLevelData column 2): no lock,
    /// by itself, or by asking friends.
    /// </summary>
    public enum UnLockType
    {
        None = 0,
        Auto = 1,
        NeedRequest = 2,
    }
}
