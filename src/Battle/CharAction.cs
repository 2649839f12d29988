namespace Garvibex.Battle
{
    /// <summary>
    /// Plays a pose on a character and lasts as long as the pose does.
    /// </summary>
    public class CharAction : BattleAction
    {
        private BattleCharController m_Controller;
        private CharActionType m_Action;
        private float m_Left;

        public CharAction(BattleCharController controller, CharActionType action)
        {
            m_Controller = controller;
            m_Action = action;
        }

        public override float Duration
        {
            get { return m_Controller != null ? m_Controller.GetActionLength(m_Action) : 0; }
        }

        /// <summary>
        /// A dead character keeps its death pose.
        /// </summary>
        protected override void OnRun()
        {
            if (m_Controller != null && (!m_Controller.IsDead || m_Action == CharActionType.Die))
            {
                m_Controller.TriggerAction(m_Action);
            }
            m_Left = Duration;
            if (m_Left <= 0)
            {
                End();
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
            m_Left -= deltaTime;
            if (m_Left <= 0)
            {
                End();
            }
        }
    }
}
