namespace Garvibex.Core
{
    /// <summary>
    /// A block queued to explode later with the given explode data.
    /// </summary>
    public class WaitForExplodeBlock
    {
        public CoreBlock Block;
        public CoreExplodeData Data;

        public WaitForExplodeBlock(CoreBlock block, CoreExplodeData data)
        {
            Block = block;
            Data = data;
        }
    }
}
