namespace PelviRio
{
    /// <summary>
    /// The Code of a reply (sInt32 on the wire); the server stand-in uses the same values.
    /// </summary>
    public enum CmdCode
    {
        ResolveFailed = -2,
        TimeOut = -1,
        RespondSuccess = 0,
        RespondFailed = 1,
    }
}
