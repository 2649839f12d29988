/*
 * Pauses a sequence for a fixed number of seconds, counted down by the deltas passed to each
 * update.
 */
namespace Garvibex.Battle
{
    /// <summary>
    /// Waits that many seconds of game time.
    /// </summary>
    public class DelayTimeAction : BattleAction
    {
        private float m_Time;
        private float m_Left;

        public DelayTimeAction(float seconds)
        {
            m_Time = seconds;
        }

        public override float Duration { get { return m_Time; } }

        protected override void OnRun()
        {
            m_Left = m_Time;
            // A zero or negative wait finishes in the same step it starts.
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
