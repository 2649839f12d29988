using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The swap tween is playing; the board's CheckAfterSwitch moves on when it ends.
    /// </summary>
    public class PSSwitching : FSMState
    {
        CoreBlockPan m_pan;

        public PSSwitching(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Switching;
        }
    }
}
