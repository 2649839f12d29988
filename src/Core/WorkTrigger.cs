/*
 * Two work triggers: None, value 0, and Eliminated, value 1.
 */
namespace Garvibex.Core
{
    public enum WorkTrigger
    {
        None,
        Eliminated,
    }
}
