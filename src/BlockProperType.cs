namespace Garvibex
{
    /// <summary>
    /// Booster kinds, read from an item's effect string "type|arg".
    /// </summary>
    public enum BlockProperType
    {
        None = 0,
        Fan = 1,
        LuckStar = 2,
        FiveBlock = 3,
        ForceSwitch = 4,
        AddMove = 5,
    }
}
