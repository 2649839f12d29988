/*
 * States a bat element can be in: none or idle.
 */
namespace Garvibex.Core
{
    public enum BatState
    {
        None,
        Idle,
    }
}
