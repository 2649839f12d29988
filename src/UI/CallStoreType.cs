namespace Garvibex.UI
{
    /// <summary>
    /// Which summon pool a preview shows; callers pass only the default pool.
    /// </summary>
    public enum CallStoreType
    {
    }
}
