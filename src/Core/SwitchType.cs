/*
 * Swap kinds, one per pairing named below; None is value 0.
 */
namespace Garvibex.Core
{
    public enum SwitchType
    {
        None,
        Normal,
        Five,
        FiveFive,
        FiveFour,
        FiveL,
        FiveT,
        FourFour,
        FourL,
        FourT,
        LL,
        TL,
        TT,
    }
}
