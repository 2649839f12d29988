/*
 * Kinds of board-to-battle command; command constructors set Type from these.
 */
namespace Garvibex.Core
{
    public enum CoreCommandType
    {
        Attack,
        BlockCollect,
        Collect,
        EliminateInfo,
    }
}
