/*
 * Transition PSLock requests after a shuffle is prepared; id 4, named in logs.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToRelocateTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 4;
        }

        public override string ToString()
        {
            return "PSToRelocateTransition";
        }
    }
}
