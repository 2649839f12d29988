/*
 * Transition PSEliminate requests once its node ends; id 5, and ToString names it in logs.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToFallingTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 5;
        }

        public override string ToString()
        {
            return "PSToFallingTransition";
        }
    }
}
