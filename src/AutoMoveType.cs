/*
 * Conditions for automatic movement; None is zero, others numbered from 1.
 */
namespace Garvibex
{
    public enum AutoMoveType
    {
        None = 0,
        Awlays, //时时刻刻
        NotHurt, //未受到攻击
    }
}
