/*
 * A single infect-source animation state, which is also the default value.
 */
namespace Garvibex.Core
{
    public enum InjectAnimState
    {
        InfectSource_Infect,
    }
}
