namespace Garvibex.Core
{
    /// <summary>
    /// A flip tile: its pan tile, and the block kept aside while the pan side is up.
    /// </summary>
    public class PanRollBlock
    {
        public CorePanBlock PanBlock;
        public CoreBlock HiddenBlock;

        public PanRollBlock(CorePanBlock panBlock)
        {
            PanBlock = panBlock;
        }
    }
}
