/*
 * Shows the player's own id when opened. On Add, the typed id passes four checks in order: the
 * player has an id, the input is not empty, it is not the player's own, and it is not already a
 * friend. Only then is one friend notice sent and the panel closed. A failed check shows its
 * message and leaves the panel open.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Add a friend by account id: shows the player's own id and sends a friend request.
    /// </summary>
    public class AddFriendPanel : UIPanelBase
    {
        public Text m_SelfUDIDText;
        public InputField m_UDIDInput;

        public void InitPanel()
        {
            m_SelfUDIDText.text = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
            // Clears any id left over from the last time the panel was open.
            m_UDIDInput.text = string.Empty;
            ShowPanel();
        }

        public void OnAddButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            // Trimmed, so input of only spaces counts as empty and stray spaces do not defeat the
            // self and friend checks.
            string udid = m_UDIDInput.text.Trim();
            // The player's own id is checked first because the request carries it as the sender.
            if (!info.HadUDID())
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NotHadUDID);
            }
            else if (udid.Length == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.UnknowUDID);
            }
            else if (udid == (string)info.UDID)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddSelfTip);
            }
            else if (info.GetFriendsUDID().Contains(udid))
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.AddFriendTip);
            }
            else
            {
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = (string)info.UDID;
                cmd.Name = (string)info.Name;
                cmd.IconIndex = (int)info.IconIndex;
                cmd.NoticeType = NoticeType.AddFriendNotice.ToString();
                // The notice goes to the one typed id only.
                cmd.SendFriends = new List<string> { udid };
                NetworkManager.Instance.Send(cmd);
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HadSendAddFriendRequest);
                // The panel closes only after a request is sent.
                ClosePanel();
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
