/*
 * Special block ids, kept as explicit enum values.
 */
namespace Garvibex.Core
{
    public enum BlockSpecialType
    {
        Bear_TwoFour = 200000,
        Bear_FourTwo = 200001,
        Bear_OneTwo = 200002,
        Bear_TweOne = 200003,
    }
}
