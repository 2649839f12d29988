namespace Garvibex.UI
{
    /// <summary>
    /// State of one sign-in reward slot.
    /// </summary>
    public enum SignState
    {
        None,
        CanGet,
        HadGet,
        Pass,
    }
}
