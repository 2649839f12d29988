namespace Garvibex
{
    /// <summary>
    /// One asset the loading scene caches: its name and how many pooled copies it wants.
    /// </summary>
    public class CacheData
    {
        public string Cache;
        public int Count;
    }
}
