namespace Garvibex.UI
{
    /// <summary>
    /// Which summon pool a preview shows; the store has the one pool.
    /// </summary>
    public enum CallStoreType
    {
        None = 0,
    }
}
