/*
 * Copies a notice's title and text into the panel and shows it; the exit button plays the click
 * sound and closes it.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// The game's announcement: its title and text.
    /// </summary>
    public class GameNoticePanel : UIPanelBase
    {
        public Text m_TitleText;
        public Text m_InfoText;

        public void InitPanel(UserNoticeData data)
        {
            m_TitleText.text = data.NoticeName;
            m_InfoText.text = data.NoticeInfo;
            ShowPanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
