namespace Garvibex
{
    /// <summary>
    /// The features UnLockFuncData unlocks by level index (column 1).
    /// </summary>
    public enum UnLockFuncType
    {
        CharStore = 1,
        LvUp,
        Wanted,
    }
}
