namespace Garvibex.UI
{
    /// <summary>
    /// Which currencies the currency bar shows.
    /// </summary>
    public enum CurrencyType
    {
        ShowAll,
    }
}
