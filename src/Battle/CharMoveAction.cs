/*
 * Moves a character in a straight line from wherever it stands when the action starts to a fixed
 * target while it plays the given pose, then holds it at the target for the extra wait before
 * finishing.
 */
namespace Garvibex.Battle
{
    using UnityEngine;

    /// <summary>
    /// Moves a character to a world position in moveTime while it plays a pose, then waits
    /// secondTime before ending.
    /// </summary>
    public class CharMoveAction : BattleAction
    {
        private BattleActionManager m_Manager;
        private BattleCharController m_Controller;
        private Vector3 m_Target;
        private Vector3 m_Start;
        private float m_MoveTime;
        private float m_SecondTime;
        private CharActionType m_Action;
        private float m_Time;

        public CharMoveAction(BattleActionManager manager, BattleCharController controller, Vector3 target, float moveTime, float secondTime, CharActionType action)
        {
            m_Manager = manager;
            m_Controller = controller;
            m_Target = target;
            m_MoveTime = moveTime;
            m_SecondTime = secondTime;
            m_Action = action;
        }

        /// <summary>
        /// The whole span of the action: with moveTime 0.5 and secondTime 0.2 it ends 0.7 seconds
        /// after starting.
        /// </summary>
        public override float Duration { get { return m_MoveTime + m_SecondTime; } }

        protected override void OnRun()
        {
            m_Time = 0;
            if (m_Controller == null)
            {
                End();
                return;
            }
            // The start is read at run time, not at construction, so moves made earlier in the
            // same sequence are taken into account.
            m_Start = m_Controller.transform.position;
            // A dead character keeps its pose but is still moved.
            if (!m_Controller.IsDead)
            {
                m_Controller.TriggerAction(m_Action);
            }
            if (Duration <= 0)
            {
                m_Controller.transform.position = m_Target;
                End();
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            m_Time += deltaTime;
            if (m_Controller != null)
            {
                // A zero move time snaps straight to the target; otherwise, after 0.25 seconds of
                // a 0.5 second move t is 0.5, halfway there, and t stays 1 at the target for the
                // rest of the wait.
                float t = m_MoveTime > 0 ? Mathf.Clamp01(m_Time / m_MoveTime) : 1;
                m_Controller.transform.position = Vector3.Lerp(m_Start, m_Target, t);
            }
            if (m_Time >= Duration)
            {
                End();
            }
        }
    }
}
