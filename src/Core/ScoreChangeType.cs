/*
 * Two directions of a score change: Add (0) and Decrease (1).
 */
namespace Garvibex.Core
{
    public enum ScoreChangeType
    {
        Add,
        Decrease,
    }
}
