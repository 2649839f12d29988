/*
 * Transition PSIdle and PSFalling request; id 6, and ToString names it in logs.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToLockTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 6;
        }

        public override string ToString()
        {
            return "PSToLockTransition";
        }
    }
}
