namespace Garvibex.Core
{
    /// <summary>
    /// One element hit at a cell, and whether the hit destroyed it (false = only damaged).
    /// </summary>
    public class BlockStatePair
    {
        public ICollectable Block;
        public bool IsDestroy;

        public BlockStatePair(ICollectable block, bool isDestroy = false)
        {
            Block = block;
            IsDestroy = isDestroy;
        }
    }
}
