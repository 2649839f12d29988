/*
 * Fills in the build version and the player's account id, then shows the panel; the exit button
 * closes it.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Settings page with the game's version and the player's account id.
    /// </summary>
    public class GameInfoPanel : UIPanelBase
    {
        public Text m_VersionText;
        public Text m_UDIDText;

        public void InitPanel()
        {
            // The version reads major.resource-code. For example, major 1, resource 4 and code 27
            // give 1.4-27.
            m_VersionText.text = string.Format("{0}.{1}-{2}", BuildUtility.GetMajorVersion(), BuildUtility.GetResVersion(), BuildUtility.GetVersionCode());
            m_UDIDText.text = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            ShowPanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
