/*
 * Ways a block can be triggered: None or LineFive.
 */
namespace Garvibex.Core
{
    public enum BlockTriggerType
    {
        None,
        LineFive,
    }
}
