namespace Garvibex.UI
{
    /// <summary>
    /// Sign-in reward slots: the three daily time windows, the monthly total and the seven-day series.
    /// </summary>
    public enum SignType
    {
        First = 0,
        Second = 1,
        Third = 2,
        Total = 3,
        SevenDay = 4,
    }
}
