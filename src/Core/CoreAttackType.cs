/*
 * The three kinds of attack a board command can carry.
 */
namespace Garvibex.Core
{
    public enum CoreAttackType
    {
        Normal,
        Skill,
        Group,
    }
}
