/*
 * Holds a check delegate paired with a perform delegate, plus a flag fixed at construction for
 * checking after a switch.
 */
namespace Garvibex.Core
{
    public class CheckFunc
    {
        public CheckDelegate checkFunc;
        public PerformDelegate performFunc;
        public bool shouldCheckAfterSwitch;

        public CheckFunc(CheckDelegate c, PerformDelegate p, bool afterSwitch)
        {
            checkFunc = c;
            performFunc = p;
            shouldCheckAfterSwitch = afterSwitch;
        }
    }
}
