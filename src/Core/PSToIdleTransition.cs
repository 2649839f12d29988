/*
 * Transition identified by id 5...
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToIdleTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 2;
        }

        public override string ToString()
        {
            return "PSToIdleTransition";
        }
    }
}
