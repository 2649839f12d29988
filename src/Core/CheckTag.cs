/*
 * Tags naming the board's checks, from crystal and skill checks through elimination, fall and last
 * bonus; values count from zero in order.
 */
namespace Garvibex.Core
{
    public enum CheckTag
    {
        CrystalCheck,
        SkillCheck,
        BombCheck,
        BatCheck,
        InjectCheck,
        MoleCheck,
        AutoRecoverCheck,
        MoleAppearCheck,
        BeltCheck,
        EnergyCheck,
        RollCheck,
        RelocateCheck,
        LastBonus,
        EliminateCheck,
        FallCheck,
        LastBonus_1,
    }
}
