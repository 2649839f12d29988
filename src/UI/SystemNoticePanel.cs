/*
 * Lists the player's notices of one type in a grid and carries out the action each notice type
 * calls for when it is clicked. InitPanel, the RefreshNoticeBoxHandler event and every handled
 * click all end in RefreshNoticeBox, which rebuilds the grid from the user's notice box data. Most
 * click paths delete the notice, save the notice box and rebuild while keeping the scroll
 * position. Accepted energy requests are only collected during the visit and go out as one command
 * when the exit button is pressed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using PelviRio;
using PelviRio.UI;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    public class SystemNoticePanel : UIPanelBase, IToggleManager
    {
        public UGUI_Gird m_Gird;
        public NoticeInfoPanel m_InfoPanel;
        public ToggleManager m_ToggleManager;
        public Text m_NonItemText;
        /// <summary>
        /// Notice type whose list is on screen. InitPanel resets it to SystemNotice on every show,
        /// and RefreshNoticeBox compares against it to skip rebuilds.
        /// </summary>
        NoticeType m_SelectType=NoticeType.SystemNotice;
        /// <summary>
        /// UDIDs of friends whose energy requests were accepted, sent together by OnExitButton.
        /// List.Add keeps duplicates, so accepting two requests from one friend queues that UDID
        /// twice.
        /// </summary>
        List<string> m_TrySendFriendEnergy=new List<string>();

        void Start()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        #region EventRegion

        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshNoticeBoxHandler += RefreshNoticeBox;
        }

        public void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshNoticeBoxHandler -= RefreshNoticeBox;
            }
        }

        #endregion

        /// <summary>
        /// Builds the list before the base show, so the panel appears already filled with system
        /// notices.
        /// </summary>
        public override void ShowPanelDirect(UIPanelType type = UIPanelType.None, bool NeedMask = false)
        {
            InitPanel();
            base.ShowPanelDirect(type, NeedMask);
        }
        /// <summary>
        /// Event handler for RefreshNoticeBoxHandler. It always forces a hard rebuild of the type
        /// currently shown.
        /// </summary>
        void RefreshNoticeBox(object obj, EventArgs arg)
        {
            RefreshNoticeBox(m_SelectType, true,true);
        }

        public void InitPanel()
        {
            m_SelectType = NoticeType.SystemNotice;
            // ToggleManager reports clicks back through ToggleClick with an index that is cast to
            // NoticeType, so toggle indices must match the enum's integer values.
            m_ToggleManager.Init(this, (int)m_SelectType);
            RefreshNoticeBox(m_SelectType, true,true);
		}

        /// <summary>
        /// Rebuilds the grid for one type. A call for the type already shown without HardRefresh
        /// does nothing, which is what lets a click on the current tab keep the grid.
        /// ReSetContentPos goes to ClearData; the delete path passes false so the scroll position
        /// survives an item disappearing.
        /// </summary>
        void RefreshNoticeBox(NoticeType type, bool HardRefresh = false,bool ReSetContentPos=true)
        {
            if (type != m_SelectType || HardRefresh)
            {
                m_SelectType = type;
                List<UserNoticeData> temp = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetDataByType(m_SelectType);
                bool haveitem = temp.Count > 0;
                m_NonItemText.enabled = !haveitem;
                m_Gird.ClearData(ReSetContentPos);
                for (int i = 0; i < temp.Count; i++)
                {
                    // Notices whose InvalidTime.TotalHours is zero or less are left out of the
                    // grid but stay in the stored data.
                    if (temp[i].InvalidTime.TotalHours > 0)
                    {
                        m_Gird.AddData(new NoticeItemData(temp[i], m_SelectType, OnNoticeClick));
                    }
                }
                m_Gird.Validate();
            }
        }
       
        /// <summary>
        /// Click callback given to each NoticeItemData, with isok carrying the accept or decline
        /// choice. System, bonus and reset-level notices return early and are not deleted here. The
        /// other types act only when accepted, except SendEnergyNotice which grants energy either
        /// way, then fall through to deletion, save and refresh.
        /// </summary>
        void OnNoticeClick(UserNoticeData data,bool isok)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (data.NoticeType == NoticeType.SystemNotice || data.NoticeType==NoticeType.BonusNotice)
            {
                m_InfoPanel.InitPanel(data);
                // Reading marks the notice instead of deleting it, so it is still listed after the
                // refresh.
                Singleton<UserDataManager>.Instance.UserNoticeBoxData.ReadNotice(data);
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                RefreshNoticeBox(m_SelectType,true);
                return;
            }
            else if (data.NoticeType == NoticeType.ResetLevelNotice)
            {
                string text=string.Format(GameUtility.GetString(StringType.ResetLevelNoticeTip),data.FromProgress);
                // Deletion waits for the confirmation box: ResetLevelCallBack removes the notice
                // once it is answered.
                Singleton<GameUIManager>.Instance.OpenConBox(text, ResetLevelCallBack,data);
                return;
            }
            else if (data.NoticeType == NoticeType.AddFriendNotice)
            {
                if (isok)
                {
                    Singleton<UserDataManager>.Instance.UserInfoData.AddFriend(data);
                    AddFriendCmd cmd = new AddFriendCmd();
                    cmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.FriendUDID = data.FromUDID;
                    NetworkManager.Instance.Send(cmd);
                }
            }
            else if (data.NoticeType == NoticeType.RequestEnergyNotice)
            {
                if (isok)
                {
                    // Only queued here; OnExitButton sends all queued friends in one command.
                    m_TrySendFriendEnergy.Add(data.FromUDID);
                }
            }
            else if (data.NoticeType == NoticeType.SendEnergyNotice)
            {
                // Runs whether or not isok is set.
                Singleton<UserDataManager>.Instance.AddEnergy(data.NoticeArg,true);
            }
            else if (data.NoticeType == NoticeType.RequestUnLockNotice)
            {
                if (isok)
                {
                    List<string> temp = new List<string>();
                    temp.Add(data.FromUDID);

                    SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                    cmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                    cmd.Name = (string)Singleton<UserDataManager>.Instance.UserInfoData.Name;
                    cmd.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                    cmd.NoticeArg = data.NoticeArg;
                    // The reply goes only to the requester and carries the same NoticeArg it
                    // arrived with.
                    cmd.NoticeType = NoticeType.RespondUnLockNotice.ToString();
                    cmd.SendFriends = temp;
                    NetworkManager.Instance.Send(cmd);
                }
            }
            else if (data.NoticeType == NoticeType.RespondUnLockNotice)
            {
                if (isok)
                {
                    // Records the sender's icon against level NoticeArg. UnLockPanel counts these
                    // entries and allows unlocking at three.
                    Singleton<UserDataManager>.Instance.UserLevelData.AddUnLockFriend(data.FromIconIndex, data.NoticeArg);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.LevelData);
                }
            }
            // Declined notices also reach this point, so any answer removes the notice.
            Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(data.NoticeId);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
            RefreshNoticeBox(m_SelectType, true,false);
        }

        /// <summary>
        /// Confirmation callback for a reset-level notice. The level is reset and the main level
        /// reloaded only when the notice's progress is ahead of the player's. For example,
        /// FromProgress 12 against CurrentLevelIndex 8 resets to 12, while 8 against 12 just closes
        /// the box and discards the notice.
        /// </summary>
        void ResetLevelCallBack(object data)
        {
            UserNoticeData temp = (UserNoticeData)data;
            if (temp.FromProgress > Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex)
            {
                Singleton<UserDataManager>.Instance.UserLevelData.ResetLevel(temp.FromProgress);
                LevelManager.Instance.LoadLevel(Level.Main);
            }
            Singleton<GameUIManager>.Instance.CloseConBox();
            Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(temp.NoticeId);
            Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
            RefreshNoticeBox(m_SelectType, true,true);
        }
        /// <summary>
        /// Soft refresh: clicking the tab already shown leaves the grid as it is.
        /// </summary>
        public void ToggleClick(int index)
        {
            NoticeType type=(NoticeType)index;
            RefreshNoticeBox(type);
        }
        public void OnExitButton()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (m_TrySendFriendEnergy.Count > 0)
            {
                SendFriendsMessageCmd cmd = new SendFriendsMessageCmd();
                cmd.UDID = (string)Singleton<UserDataManager>.Instance.UserInfoData.UDID;
                cmd.Name = (string)Singleton<UserDataManager>.Instance.UserInfoData.Name;
                cmd.IconIndex = (int)Singleton<UserDataManager>.Instance.UserInfoData.IconIndex;
                cmd.NoticeArg = 3;
                cmd.NoticeType = NoticeType.SendEnergyNotice.ToString();
                cmd.SendFriends = m_TrySendFriendEnergy;
                NetworkManager.Instance.Send(cmd);
                // A new list is assigned instead of calling Clear, so the list held by the command
                // just sent is left untouched.
                m_TrySendFriendEnergy = new List<string>();
            }
            ClosePanelDirect(true);
        }
    }
}
