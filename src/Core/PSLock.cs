using System.Collections.Generic;
using PelviRio;

namespace Garvibex.Core
{
    /// <summary>
    /// The board is locked while the battle plays its turn and while the round's board mechanics
    /// run. Each frame the check nodes are walked in the order they were registered: an armed
    /// mechanic is performed and waited for; armed elimination, fall and shuffle hand over to
    /// their states. When every node has ended: after the battle's turn end the round is closed
    /// and the board goes back to the player; in the last bonus the bonus goes on to its end.
    /// </summary>
    public class PSLock : FSMState
    {
        CoreBlockPan m_pan;

        bool m_backToPlayer;

        public PSLock(CoreBlockPan pan)
        {
            m_pan = pan;
        }

        /// <summary>
        /// Set when the lock was taken during the player's turn (a skill on the board): the turn
        /// goes on without waiting for the battle once the board is quiet.
        /// </summary>
        public bool BackToPlayer
        {
            get { return m_backToPlayer; }
            set { m_backToPlayer = value; }
        }

        public override int GetUniqueId()
        {
            return (int)PanStateID.Relocate;
        }

        public override void Reason(IFSMHost host)
        {
            PuzzlePanScene scene = host as PuzzlePanScene;
            Dictionary<CheckTag, CheckNode> nodes = scene.CheckNodes;

            // The banner of the last bonus is down: the bonus moves on to turning blocks.
            if (scene.CurrentStage == PanStage.LastBonus_1 && nodes[CheckTag.LastBonus].Status == CheckNodeStatus.End
                && nodes[CheckTag.LastBonus_1].Status == CheckNodeStatus.End)
            {
                nodes[CheckTag.LastBonus_1].SetReady(scene.BlockSwitched);
            }

            foreach (CheckTag tag in scene.CheckFuncs.Keys)
            {
                CheckNode node = nodes[tag];

                if (tag == CheckTag.EliminateCheck)
                {
                    if (node.Status == CheckNodeStatus.Ready)
                    {
                        if (scene.CheckEliminate())
                        {
                            scene.Fsm.PerformTransition(new PSToEliminateTransition(), host);
                            return;
                        }
                        node.SetEnd();
                    }
                }
                else if (tag == CheckTag.FallCheck)
                {
                    if (node.Status == CheckNodeStatus.Ready)
                    {
                        scene.Fsm.PerformTransition(new PSToFallingTransition(), host);
                        return;
                    }
                }
                else if (tag == CheckTag.RelocateCheck)
                {
                    if (node.Status == CheckNodeStatus.Ready)
                    {
                        if (!m_pan.CheckValidMove() && m_pan.Relocate())
                        {
                            scene.Fsm.PerformTransition(new PSToRelocateTransition(), host);
                            return;
                        }
                        node.SetEnd();
                    }
                }
                else if (scene.CheckTagPerform(tag))
                {
                    // A mechanic is playing: the later ones wait for it.
                    return;
                }
            }

            // Every node has ended.
            if (scene.CurrentStage == PanStage.LastBonus_2)
            {
                // The turned blocks and every special left on the board explode, then the level
                // ends.
                m_pan.TurnPreturnBlockToPreExplode();
                if (m_pan.TurnSkillBlockToPreExplode() || !m_pan.CheckEliminateEnd())
                {
                    nodes[CheckTag.EliminateCheck].SetReady(scene.BlockSwitched);
                }
                else
                {
                    scene.EnterEnd();
                }
                return;
            }

            if (scene.CurrentStage != PanStage.Running)
            {
                return;
            }

            if (scene.RoundEnd)
            {
                m_backToPlayer = false;
                scene.HandleRoundEnd();
                scene.PerformBeforeIdle();
            }
            else if (m_backToPlayer)
            {
                m_backToPlayer = false;
                scene.PerformBeforeIdle();
            }
        }
    }
}
