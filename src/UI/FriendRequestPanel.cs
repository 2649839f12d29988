/*
 * Builds a request to friends of one notice kind, chosen in InitPanel, and sends it to the server.
 * The selection starts as all friends, and the select button flips it between all and none, so the
 * shown list is either every friend or empty. Sending needs at least one friend picked. An energy
 * request also adds to the daily task count, and the panel closes after sending.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Asks friends for energy or for help unlocking the next area: all friends are picked by
    /// default, the select button picks all or none, and the request goes out through the server.
    /// </summary>
    public class FriendRequestPanel : UIPanelBase
    {
        public Text m_FriendsText;
        public Text m_SelectAllText;
        /// <summary>
        /// The kind of notice to send; the notice argument and the daily task step both depend on
        /// it.
        /// </summary>
        private NoticeType m_Type;
        private List<string> m_Selected = new List<string>();

        public void InitPanel(NoticeType type)
        {
            m_Type = type;
            m_Selected = Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID();
            Refresh();
        }

        private void Refresh()
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            List<string> names = new List<string>();
            for (int i = 0; i < m_Selected.Count; i++)
            {
                FriendInfo friend = info.GetFriendInfoByUDID(m_Selected[i]);
                names.Add(friend != null ? friend.Name : m_Selected[i]);
            }
            m_FriendsText.text = string.Join("\n", names.ToArray());
            // The button offers to unselect while any friend is picked, and to select all when
            // none is.
            m_SelectAllText.text = GameUtility.GetString(m_Selected.Count > 0 ? StringType.AddFriend_UnSelectAllText : StringType.AddFriend_SelectAllText);
        }

        public void OnSelectAllButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Example: with three friends picked, a click empties the list; a second click reloads
            // all three from the user's info.
            m_Selected = m_Selected.Count > 0 ? new List<string>() : Singleton<UserDataManager>.Instance.UserInfoData.GetFriendsUDID();
            Refresh();
        }

        public void OnSendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            if (m_Selected.Count == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NoFriend);
                return;
            }
            SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
            cmd.UDID = (string)info.UDID;
            cmd.Name = (string)info.Name;
            cmd.IconIndex = (int)info.IconIndex;
            // Only an unlock request carries an argument, the level the player is trying to
            // unlock; the other kinds send 0.
            cmd.NoticeArg = m_Type == NoticeType.RequestUnLockNotice ? Singleton<UserDataManager>.Instance.UserLevelData.TryUnLockLevel : 0;
            cmd.NoticeType = m_Type.ToString();
            cmd.SendFriends = m_Selected;
            NetworkManager.Instance.Send(cmd);
            if (m_Type == NoticeType.RequestEnergyNotice)
            {
                // Counted after the send call, and only for energy requests.
                info.AddDailyTaskCount(DailyTaskType.RequestEnergy);
            }
            Singleton<GameUIManager>.Instance.ShowMessage(StringType.RequestHadSend);
            OnExitButtonClick();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
