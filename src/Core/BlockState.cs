/*
 * Whether a block is resting (Free) or Falling.
 */
namespace Garvibex.Core
{
    public enum BlockState
    {
        Free,
        Falling,
    }
}
