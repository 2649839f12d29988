/*
 * Lists the three elimination states: normal, pre-eliminate and pre-explode.
 */
namespace Garvibex.Core
{
    public enum EliminateState
    {
        Normal,
        PreEliminate,
        PreExplode,
    }
}
