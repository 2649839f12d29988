/*
 * Selects one of two behaviours for a character placed on the world map.
 */
namespace Garvibex.World
{
    public enum MapCharType
    {
        //在移动点之间走动
        Run,
        //原地重复动作
        StandAction,
    }
}
