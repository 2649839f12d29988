using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// One elimination pass: the queued matches become eliminate units and are taken off the
    /// core board on entering; the board plays them, and once its eliminate node ends the pass
    /// moves on to the fall. Every pass raises the combo.
    /// </summary>
    public class PSEliminate : FSMState
    {
        CoreBlockPan m_pan;

        public PSEliminate(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Eliminate;
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

            m_pan.PreEliminate();
            m_pan.Eliminate();
            m_pan.MatchedUnit.Clear();

            CheckNode node = scene.CheckNodes[CheckTag.EliminateCheck];
            node.SetInProgress();
            scene.PerformEliminate(node);

            scene.CurrentCombo++;
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

            if (scene.CheckNodes[CheckTag.EliminateCheck].Status == CheckNodeStatus.End)
            {
                m_pan.EliminateUnits.Clear();

                scene.CheckNodes[CheckTag.FallCheck].SetReady(scene.BlockSwitched);
                scene.Fsm.PerformTransition(new PSToFallingTransition(), host);
            }
        }
    }
}
