namespace Garvibex
{
    /// <summary>
    /// When a tutorial starts (TutorialData column 1).
    /// </summary>
    public enum TutorialStartType
    {
        StartBattle = 1,
        PassLevel,
        ReceiveNewLevel,
    }
}
