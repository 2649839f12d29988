/*
 * Transition identified by id 1; ToString gives the name printed in the state machine's error
 * logs.
 */
using PelviRio;

namespace Garvibex.Core
{
    public class PSToSwitchTransition : IFSMTransition
    {
        public int GetUniqueId()
        {
            return 1;
        }

        public override string ToString()
        {
            return "PSToSwitchTransition";
        }
    }
}
