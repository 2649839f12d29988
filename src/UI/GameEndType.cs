namespace Garvibex.UI
{
    /// <summary>
    /// How a level ended.
    /// </summary>
    public enum GameEndType
    {
        Success,
        Fail,
    }
}
