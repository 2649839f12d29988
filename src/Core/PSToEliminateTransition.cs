/*
 * Transition that board states request toward Eliminate; its id is 3, and ToString names it in
 * error logs.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToEliminateTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 3;
        }

        public override string ToString()
        {
            return "PSToEliminateTransition";
        }
    }
}
