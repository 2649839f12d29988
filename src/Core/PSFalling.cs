using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The refill: the board's fall node generates and drops blocks, again while holes can still
    /// be filled. Then new matches (or queued explosions) go back to Eliminate; otherwise the
    /// cascade is over: in normal play the board reports it to the battle and waits in Lock for
    /// the battle's turn; in the last bonus Lock carries the bonus on.
    /// </summary>
    public class PSFalling : FSMState
    {
        CoreBlockPan m_pan;

        public PSFalling(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Falling;
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

            CheckNode node = scene.CheckNodes[CheckTag.FallCheck];
            if (node.Status == CheckNodeStatus.End)
            {
                node.SetReady(scene.BlockSwitched);
            }
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

            if (scene.CheckTagPerform(CheckTag.FallCheck))
            {
                return;
            }

            m_pan.EndFalling();
            m_pan.ExplodeSquareCoords.Clear();

            if (m_pan.CheckGenerate())
            {
                scene.CheckNodes[CheckTag.FallCheck].SetReady(scene.BlockSwitched);
                return;
            }

            if (!m_pan.CheckEliminateEnd())
            {
                scene.Fsm.PerformTransition(new PSToEliminateTransition(), host);
                return;
            }

            if (scene.CurrentStage == PanStage.Running)
            {
                scene.EndFalling();
            }
            scene.Fsm.PerformTransition(new PSToLockTransition(), host);
        }
    }
}
