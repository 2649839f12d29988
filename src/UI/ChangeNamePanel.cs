/*
 * Puts the stored name into the input field on init. OK saves a trimmed, non-empty name to the
 * info file and has the parent settings page redraw it. Both buttons close the page.
 */
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Settings page that renames the player; a name from a social account stays as it is.
    /// </summary>
    public class ChangeNamePanel : UIPanelBase
    {
        public InputField m_NameInput;

        public void InitPanel()
        {
            m_NameInput.text = (string)Singleton<UserDataManager>.Instance.UserInfoData.Name;
        }

        public void OnOkButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            string name = m_NameInput.text.Trim();
            // A player with a social account is refused with a tip. A name that trims to empty is
            // ignored without a message. In every case the page still closes.
            if (info.HadSocialUDID())
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.MSDK_ChangeNameTip);
            }
            else if (name.Length > 0)
            {
                info.Name = name;
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData);
                GetComponentInParent<SettingPanel>().RefreshName();
            }
            ClosePanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
