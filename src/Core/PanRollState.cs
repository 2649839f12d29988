/*
 * Flip-tile sides: none, or the pan or the block facing up.
 */
namespace Garvibex.Core
{
    public enum PanRollState
    {
        PanRollState_None,
        Pan,
        Block,
    }
}
