namespace Garvibex.Core
{
    /// <summary>
    /// How many blocks of one type a cascade removed, and which attack that makes.
    /// </summary>
    public class BlockEliminateInfo
    {
        public CoreAttackType attackType;
        public int count;
        public BlockType type;
    }
}
