namespace Garvibex.Battle
{
    /// <summary>
    /// Once the hits have landed, the character checks whether it has died.
    /// </summary>
    public class RefreshCharStateAction : BattleAction
    {
        private BattleCharController m_Controller;

        public RefreshCharStateAction(BattleCharController controller)
        {
            m_Controller = controller;
        }

        protected override void OnRun()
        {
            if (m_Controller != null)
            {
                m_Controller.RefreshCharState();
            }
            End();
        }
    }
}
