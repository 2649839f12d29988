namespace PelviRio
{
    /// <summary>
    /// Error numbers the server may report; NetworkManager.DebugCode logs them by name.
    /// </summary>
    public enum ErrorCode : uint
    {
        None = 0,
        UnknownCmd = 1,
        BadRequest = 2,
        NoUserData = 3,
    }
}
