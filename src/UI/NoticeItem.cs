/*
 * Draws one row of a scrollable notice list and forwards clicks to the row's data. The grid hands
 * each row a NoticeItemData through InitItem. The row keeps that object and its read flag, and
 * redraws only when either changes. Refresh picks one of three layouts by notice type: system and
 * bonus notices, level-reset notices, and friend notices with a portrait and an energy or
 * add-friend button. Clicks go through NoticeItemData to the callback it was built with.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class NoticeItem : DragItem
    {
        public Text m_NoticeName;
        public Text m_Info;
        public Text m_InvalidDate;
        public Text m_ButtonText;
        public Image m_NoticeImage;
        public Image m_FriendIcon;
        public GameObject m_SystemNoticeButton;
        public GameObject m_AddFriendButton;
        public GameObject m_RequestEnergy;

        private NoticeItemData m_Data;
        /// <summary>
        /// Read flag as of the last redraw, so a notice marked read in place still triggers a
        /// redraw even though its data object is the same.
        /// </summary>
        private bool m_IsRead;

        public List<RewardItemSprite> m_NeedChangeSprite = new List<RewardItemSprite>();
        public List<RewardItemText> m_NeedChangeText = new List<RewardItemText>();

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            NoticeItemData itemdata = (NoticeItemData)data;

            // Redraws when a different data object arrives, or when the same notice's read state
            // has changed since the last draw.
            if (itemdata!=m_Data || (m_Data != null && itemdata.Data.IsRead != m_IsRead))
            {
                m_Data = itemdata;
                // Null data stores false here, and Refresh then draws nothing.
                m_IsRead = itemdata != null && itemdata.Data.IsRead;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_NoticeName.text = m_Data.Data.NoticeName;

                string text = m_Data.Data.NoticeInfo;
                // Only rows listed in the system notice box are shortened. A 30-character text
                // becomes its first 27 characters plus three dots, which is again 30; texts of 28
                // characters or fewer stay whole.
                if(m_Data.Data.NoticeInfo.Length > 28 && m_Data.InNoticeBox == NoticeType.SystemNotice)
                {
                    text = text.Substring(0, 27);
                    text += "...";
                }
                m_Info.text = text;

                // Shows whole days while at least one day remains, otherwise the hours value. For
                // example, 0 days and 5 hours shows 5 with the hour suffix.
                if (m_Data.Data.InvalidTime.Days > 0)
                {
                    m_InvalidDate.text = m_Data.Data.InvalidTime.Days.ToString() + "天";
                }
                else if (m_Data.Data.InvalidTime.Hours >= 0)
                {
                    m_InvalidDate.text = m_Data.Data.InvalidTime.Hours.ToString() + "小时";
                }

                // Unread notices get the new marker.
                GameUtility.AddNewMask(gameObject, !m_Data.Data.IsRead);

                if (m_Data.Data.NoticeType == NoticeType.SystemNotice || m_Data.Data.NoticeType == NoticeType.BonusNotice)
                {
                    //系统通知
                    m_NoticeImage.enabled = true;
                    m_FriendIcon.gameObject.SetActive(false);
                    m_SystemNoticeButton.SetActive(true);
                    m_AddFriendButton.SetActive(false);
                    m_RequestEnergy.SetActive(false);

                    // Read notices use the CanReward look and unread ones the InProgress look,
                    // applied to every listed sprite and text.
                    UIRewardType uitype = (m_Data.Data.IsRead ? UIRewardType.CanReward : UIRewardType.InProgress);

                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeSprite, uitype);
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeText, uitype);

                    // The button label depends on whether the notice carries attachments.
                    if (m_Data.Data.AttachMent.Count > 0)
                    {
                        m_ButtonText.text = "领取";
                    }
                    else
                    {
                        m_ButtonText.text = "查看";
                    }
                }
                else if (m_Data.Data.NoticeType == NoticeType.ResetLevelNotice)
                {
                    //重置关卡通知
                    m_NoticeImage.enabled = true;
                    m_FriendIcon.gameObject.SetActive(false);
                    m_SystemNoticeButton.SetActive(true);
                    m_AddFriendButton.SetActive(false);
                    m_RequestEnergy.SetActive(false);

                    UIRewardType uitype = (m_Data.Data.IsRead ? UIRewardType.CanReward : UIRewardType.InProgress);

                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeSprite, uitype);
                    Singleton<GameUIManager>.Instance.ChangeAllRewardUIType(m_NeedChangeText, uitype);

                    m_ButtonText.text = "重置";
                }
                else
                {
                    // Any other type is drawn as a friend notice: the notice image and system
                    // button are hidden and the sender's portrait is shown.
                    m_NoticeImage.enabled = false;
                    m_FriendIcon.gameObject.SetActive(true);
                    m_SystemNoticeButton.SetActive(false);

                    m_FriendIcon.sprite = SpriteUtility.GetPortrait(m_Data.Data.FromIconIndex);

                    // Energy-sending notices show the energy button, and every other friend notice
                    // shows the add-friend button.
                    if (m_Data.Data.NoticeType == NoticeType.SendEnergyNotice)
                    {
                        m_AddFriendButton.SetActive(false);
                        m_RequestEnergy.SetActive(true);
                    }
                    else
                    {
                        m_AddFriendButton.SetActive(true);
                        m_RequestEnergy.SetActive(false);
                    }                   
                }
            }
        }

        /// <summary>
        /// 在ScrollRect组件中被调用
        /// bool： True通路执行，False直接执行
        /// </summary>
        public void OnClick(bool isok)
        {
            // Rows without data ignore clicks.
            if(m_Data != null)
            {
                m_Data.OnClick(isok);
            }
        }
    }
}
