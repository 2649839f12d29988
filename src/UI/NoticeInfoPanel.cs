/*
 * Shows one notice in full and lets the player claim its attachments. InitPanel copies the notice
 * into the text fields, fills a fixed set of attachment slots, resizes the text area and scroll
 * content, then shows the panel. OnReward later reads the same stored notice, so InitPanel must
 * run first. Claiming takes the rewards from the notice box, deletes bonus notices, adds the
 * items, saves the notice box data, reloads the owning list panel and opens the reward display.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using PelviRio.UI;
using DG.Tweening;
using System.Linq;

namespace Garvibex.UI
{
    public class NoticeInfoPanel : UIPanelBase
    {
        public Text m_NoticeName;
        public Text m_Info;
        public ScrollRect m_Scroll;
        public RectTransform m_InfoBgRect;
        public GameObject m_AttachObj;
        public Text m_RewardButton;

        /// <summary>
        /// Fixed attachment slots. A notice with more attachments than slots shows only the first
        /// ones, and unused slots are hidden.
        /// </summary>
        public List<PackageItem> m_AttachMent = new List<PackageItem>();

        public SystemNoticePanel m_Manager;

        private UserNoticeData m_Data;

        //初始化
        public void InitPanel(UserNoticeData data)
        {
            m_Data = data;

            // With null data nothing is drawn and the panel is not shown, but the stored notice
            // still becomes null, so OnReward then only closes.
            if (m_Data != null)
            {
                m_NoticeName.text = m_Data.NoticeName;
                m_Info.text = m_Data.NoticeInfo;

                for (int i = 0; i < m_AttachMent.Count; i++)
                {
                    if (i < m_Data.AttachMent.Count)
                    {
                        m_AttachMent[i].gameObject.SetActive(true);
                        m_AttachMent[i].InitItem(new PackageItemData(m_Data.AttachMent[i], OnAttchmentClick, -1));
                    }
                    else
                    {
                        m_AttachMent[i].gameObject.SetActive(false);
                    }
                }

                // The info background is 352 high with attachments and 514 without, so the text
                // area grows by 162 when the attachment row is hidden. The button label switches
                // between the Get and Close strings to match.
                if(m_Data.AttachMent.Count > 0)
                {
                    m_AttachObj.SetActive(true);
                    m_InfoBgRect.sizeDelta = new Vector2(556, 352);
                    m_RewardButton.text = GameUtility.GetString(StringType.Get);
                }
                else
                {
                    m_AttachObj.SetActive(false);
                    m_InfoBgRect.sizeDelta = new Vector2(556, 514);
                    m_RewardButton.text = GameUtility.GetString(StringType.Close);
                }

                //先设置大小，然后生成Mask
                //物品信息不是ScrollPanel因为只显示，不创建Item
                m_Scroll.content.sizeDelta = new Vector2(m_Scroll.content.sizeDelta.x, m_Info.preferredHeight);
                // The content height was just set to the text's preferred height. Resetting the
                // position clears any scroll offset left from the previous notice.
                m_Scroll.content.anchoredPosition = Vector2.zero;
                // Scrolling is turned off when the text is shorter than the visible area, for
                // example 300 of content in a 400 high viewport.
                if (m_Scroll.content.sizeDelta.y < m_Scroll.GetComponent<RectTransform>().rect.height)
                {
                    m_Scroll.enabled = false;
                }
                else
                {
                    m_Scroll.enabled = true;
                }

                ShowPanel(UIPanelType.NoticeInfoPanel, true, true);
            }
        }

        private void OnAttchmentClick(EquipItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenItemInfo(data);
        }

        public void OnExitClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void OnReward()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();

            // Notices without attachments just close.
            if (m_Data!=null && m_Data.AttachMent.Count>0)
            {
                // Rewards are read from the notice box before a bonus notice is deleted below.
                List<UserItemData> reward = Singleton<UserDataManager>.Instance.UserNoticeBoxData.GetAttachMent(m_Data);

                if(m_Data.NoticeType == NoticeType.BonusNotice)
                {
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.DelMessage(m_Data.NoticeId);
                }

                for (int i = 0; i < reward.Count; i++)
                {
                    Singleton<UserDataManager>.Instance.AddItem(reward[i]);
                }

                // Saving the notice box data stores the claim and any deletion. The manager's
                // InitPanel then rebuilds its list.
                Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.NoticeBoxData);
                m_Manager.InitPanel();

                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(reward,false);
            }

            ClosePanel();
        }
    }
}
