namespace Garvibex.Battle
{
    /// <summary>
    /// When a buff takes effect on its holder.
    /// </summary>
    public enum BuffCheckTime
    {
        None = 0,
        BeforeTurnStart,
        AfterTurnEnd,
        BeHit,
    }
}
