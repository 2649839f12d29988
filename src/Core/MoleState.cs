/*
 * Mole states: none, then normal appear, idle, eat, dizzy and dead.
 */
namespace Garvibex.Core
{
    public enum MoleState
    {
        None,
        MoleNormal_Appear,
        MoleNormal_Idle,
        MoleNormal_Eat,
        MoleNormal_Dizzy,
        MoleNormal_Dead,
    }
}
