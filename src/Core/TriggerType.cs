/*
 * Names what set off a match unit; PerformFanProper tags its unit Proper.
 */
namespace Garvibex.Core
{
    public enum TriggerType
    {
        SwitchMatch,
        AutoFall,
        Collect,
        AutoMove,
        Skill,
        Proper,
        Explode,
    }
}
