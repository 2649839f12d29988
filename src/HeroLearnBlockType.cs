namespace Garvibex
{
    /// <summary>
    /// The block a hero is learning; None when no learning is in progress. HeroData keeps it as a
    /// BlockType.
    /// </summary>
    public static class HeroLearnBlockType
    {
        public const BlockType None = BlockType.None;
    }
}
