namespace Garvibex.UI
{
    /// <summary>
    /// The answer to an activation code (CheckCDKEYArg.code); the server sends it as RespondCode.
    /// </summary>
    public enum CheckCDKEYCode
    {
        Fail = 0,
        Success = 1,
        ServerError = 2,
        LinkServerError = 3,
    }
}
