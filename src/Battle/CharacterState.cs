namespace Garvibex.Battle
{
    using UnityEngine;
    using PelviRio;

    /// <summary>
    /// One pose of a character: entering it plays the animation of the same name. A pose with a
    /// length returns to idle once it has played; the disappear pose asks its character each frame
    /// whether it may come back.
    /// </summary>
    public class CharacterState : FSMState
    {
        private CharActionType m_Action;
        private float m_Length;
        private float m_EnterTime;

        public CharacterState(CharActionType action, float length)
        {
            m_Action = action;
            m_Length = length;
        }

        public CharActionType Action { get { return m_Action; } }
        public float Length { get { return m_Length; } set { m_Length = value; } }

        public override int GetUniqueId()
        {
            return (int)m_Action;
        }

        public override void DoBeforeEntering(IFSMHost host)
        {
            m_EnterTime = Time.time;
            CharacterFSM fsm = host as CharacterFSM;
            if (fsm != null && fsm.animator != null)
            {
                fsm.animator.Play(m_Action.ToString());
            }
        }

        public override void Reason(IFSMHost host)
        {
            CharacterFSM fsm = host as CharacterFSM;
            if (fsm == null)
            {
                return;
            }
            if (m_Action == CharActionType.Disappear)
            {
                fsm.DisappearReason();
            }
            else if (m_Length > 0 && Time.time - m_EnterTime >= m_Length)
            {
                fsm.PerformTransition(new StartIdleTransition(), host);
            }
        }

        public override string ToString()
        {
            return m_Action + " State";
        }
    }
}
