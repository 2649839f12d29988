/*
 * Kinds of addition, Time or Move; None is zero.
 */
namespace Garvibex
{
    public enum AddType
    {
        None = 0,
        Time,
        Move,
    }
}
