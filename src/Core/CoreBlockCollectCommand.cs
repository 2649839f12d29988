namespace Garvibex.Core
{
    /// <summary>
    /// Counts of collected elements, sent to the battle and the target display.
    /// </summary>
    public class CoreBlockCollectCommand : CoreCommand
    {
        public CoreBlockCounter counter;

        public CoreBlockCollectCommand(CoreBlockPan pan)
        {
            Type = CoreCommandType.BlockCollect;
            counter = new CoreBlockCounter(pan);
        }
    }
}
