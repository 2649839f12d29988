/*
 * Board stages; Running is normal play, and the two LastBonus stages carry the bonus.
 */
namespace Garvibex.Core
{
    public enum PanStage
    {
        Pending,
        Running,
        LastBonus_1,
        LastBonus_2,
        End,
    }
}
