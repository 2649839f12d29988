/*
 * Progress of a check node: ready, running, or finished.
 */
namespace Garvibex.Core
{
    public enum CheckNodeStatus
    {
        Ready,
        InProgress,
        End,
    }
}
