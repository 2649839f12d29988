/*
 * Two energy states, idle and active; idle is the default value.
 */
namespace Garvibex.Core
{
    public enum EnergyState
    {
        Idle,
        Active,
    }
}
