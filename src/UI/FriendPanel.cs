/*
 * Fills the friend list and the friend count each time the panel is shown. It offers two actions:
 * sending energy to every friend in one server command, or opening the add-friend panel. The
 * friend ids are read from the user's info data on each call, so the list and the send use the
 * friends held at that moment.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Friend list: names of the friends, sending them energy, and the way to add one.
    /// </summary>
    public class FriendPanel : UIPanelBase
    {
        public Text m_FriendsText;
        public Text m_CountText;

        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            List<string> udids = info.GetFriendsUDID();
            List<string> names = new List<string>();
            for (int i = 0; i < udids.Count; i++)
            {
                FriendInfo friend = info.GetFriendInfoByUDID(udids[i]);
                // A friend with no stored info is listed by its id instead of a name, so the list
                // still has one line per friend.
                names.Add(friend != null ? friend.Name : udids[i]);
            }
            // With no friends the text falls back to the NoFriend string, while the count below
            // still shows 0.
            m_FriendsText.text = names.Count > 0 ? string.Join("\n", names.ToArray()) : GameUtility.GetString(StringType.NoFriend);
            m_CountText.text = names.Count.ToString();
            // The texts are filled before the base show, so they are set by the time the panel
            // appears.
            base.ShowPanelDirect(type, NeedMask);
        }

        /// <summary>
        /// Sends every friend a gift of energy through the server.
        /// </summary>
        public void OnSendEnergyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserInfoData info = Singleton<UserDataManager>.Instance.UserInfoData;
            List<string> udids = info.GetFriendsUDID();
            // An empty list stops before any command is built, so no request with zero recipients
            // goes out.
            if (udids.Count == 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.NoFriend);
                return;
            }
            SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
            cmd.UDID = (string)info.UDID;
            cmd.Name = (string)info.Name;
            cmd.IconIndex = (int)info.IconIndex;
            cmd.NoticeArg = 3;
            cmd.NoticeType = NoticeType.SendEnergyNotice.ToString();
            // The whole friend list is the recipient set; this action has no per-friend choice.
            cmd.SendFriends = udids;
            NetworkManager.Instance.Send(cmd);
            // The confirmation shows right after the send call, without waiting on a reply.
            Singleton<GameUIManager>.Instance.ShowMessage(StringType.SendEnergy);
        }

        public void OnAddFriendButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenAddFriendPanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
