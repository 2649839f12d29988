using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The swap tween is playing; the board's CheckAfterSwitch moves on when it ends. The chosen
    /// cell is let go as the swap starts, so the next touch starts a fresh pick.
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

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnChooseBlock();
        }
    }
}
