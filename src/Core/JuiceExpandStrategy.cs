/*
 * Three strategies for juice expansion: any, center, and one by one.
 */
namespace Garvibex.Core
{
    public enum JuiceExpandStrategy
    {
        Any,
        Center,
        OneByOne,
    }
}
