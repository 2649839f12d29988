namespace Garvibex.UI
{
    /// <summary>
    /// Where seed compounding was opened from.
    /// </summary>
    public enum SeedLvUpFromType
    {
        Package,
        WorldTree,
    }
}
