namespace Garvibex.UI
{
    /// <summary>
    /// The store tabs; the number is the 1-based tab index.
    /// </summary>
    public enum StoreType
    {
        Cash = 1,
        GiftBox = 2,
        Item = 3,
        Coin = 4,
    }
}
