namespace Garvibex.Battle
{
    /// <summary>
    /// The side a battle character is on.
    /// </summary>
    public enum CharacterGroup
    {
        Mate,
        Enemy,
    }
}
