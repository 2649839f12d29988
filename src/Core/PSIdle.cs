using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The player's turn: the board waits for a pick, a swap or a booster. A swap leaves through
    /// TrySwitch; a booster that queued blocks leaves for Eliminate; the last bonus or a skill
    /// arriving on the board leaves for Lock.
    /// </summary>
    public class PSIdle : FSMState
    {
        CoreBlockPan m_pan;

        public PSIdle(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Lock;
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.PerformIdle();
        }

        public override void DoBeforeLeaving(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            scene.UnHint();
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;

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

            if (scene.CheckNodes[CheckTag.LastBonus].Status == CheckNodeStatus.Ready)
            {
                scene.Fsm.PerformTransition(new PSToLockTransition(), host);
                return;
            }

            if (scene.CheckNodes[CheckTag.SkillCheck].Status == CheckNodeStatus.Ready)
            {
                // The skill plays during the player's turn, which goes on once it is done.
                PSLock lockState = GetNextState(new PSToLockTransition()) as PSLock;
                if (lockState != null)
                {
                    lockState.BackToPlayer = true;
                }
                scene.Fsm.PerformTransition(new PSToLockTransition(), host);
            }
        }
    }
}
