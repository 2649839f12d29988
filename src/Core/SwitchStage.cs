/*
 * Holds a single swap stage, Switching, whose value is 0.
 */
namespace Garvibex.Core
{
    public enum SwitchStage
    {
        Switching,
    }
}
