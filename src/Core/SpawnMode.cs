/*
 * Spawn modes: Normal is 0 and LastBonus is 1.
 */
namespace Garvibex.Core
{
    public enum SpawnMode
    {
        Normal,
        LastBonus,
    }
}
