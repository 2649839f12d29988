/*
 * A parameterless yes/no test, true when its condition holds.
 */
namespace Garvibex.Core
{
    public delegate bool CheckDelegate();
}
