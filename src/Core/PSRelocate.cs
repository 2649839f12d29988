using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The shuffle the core has prepared is played (the board's relocate node); the new board
    /// then goes to Eliminate if it matches anywhere, else back to the player.
    /// </summary>
    public class PSRelocate : FSMState
    {
        CoreBlockPan m_pan;

        public PSRelocate(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Shuffle;
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.CheckNodes[CheckTag.RelocateCheck].SetReady(false);
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

            if (scene.CheckTagPerform(CheckTag.RelocateCheck))
            {
                return;
            }

            CheckNode eliminate = scene.CheckNodes[CheckTag.EliminateCheck];
            if (eliminate.Status == CheckNodeStatus.Ready)
            {
                if (scene.CheckEliminate())
                {
                    scene.Fsm.PerformTransition(new PSToEliminateTransition(), host);
                    return;
                }
                eliminate.SetEnd();
            }

            if (!m_pan.CheckValidMove() && m_pan.Relocate())
            {
                // Still no move after the shuffle: shuffle again.
                scene.CheckNodes[CheckTag.RelocateCheck].SetReady(false);
                return;
            }

            scene.PerformBeforeIdle();
        }
    }
}
