using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Short message that shows for a moment and hides itself.
    /// </summary>
    public class MessagePanel : UIPanelBase
    {
        public Text m_MessageText;
        public float m_ShowTime = 2f;
        private int m_HideTimer = -1;

        /// <summary>
        /// A new message replaces the one showing and restarts the countdown.
        /// </summary>
        public void Open(string message)
        {
            m_MessageText.text = message;
            m_IsPanelShow = false;
            ShowPanelDirect();
            Singleton<UnityTimer>.Instance.Stop(m_HideTimer);
            m_HideTimer = Singleton<UnityTimer>.Instance.StartTimerInPID(m_ShowTime, () => { m_HideTimer = -1; ClosePanelDirect(); });
        }
    }
}
