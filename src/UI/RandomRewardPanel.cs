/*
 * Shows a reward box for one or more items. Either InitPanel overload resets the box to its
 * looping state, stores the items and plays the box sound. The first GetButtonClick swaps to the
 * open animation and, one second later, passes the stored items to GameUIManager's reward panel
 * and closes this panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class RandomRewardPanel : UIPanelBase
    {
        public Text m_RewardText;
        public Image m_RewardImage;
        public GameObject m_BoxAnimLoop;
        public GameObject m_BoxAnimOpen;

        /// <summary>
        /// Set by the first claim press and cleared only by InitPanel, so repeated presses while
        /// the box is opening are ignored.
        /// </summary>
        private bool m_StartGetRewardAnim = false;
        /// <summary>
        /// Cleared on each InitPanel, so items from an earlier box never carry over into the next
        /// reward list.
        /// </summary>
        private List<UserItemData> m_data = new List<UserItemData>();
        public void InitPanel(UserItemData data, string text, bool isdouble)
        {
            m_data.Clear();
            m_data.Add(data);
            m_RewardText.text = text;
            m_BoxAnimLoop.SetActive(true);
            m_BoxAnimOpen.SetActive(false);
            m_StartGetRewardAnim = false;
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Box);
            ShowPanelDirect(UIPanelType.RandomRewardPanel, false);
        }

        public void InitPanel(List<UserItemData> datalist, string text, bool isdouble)
        {
            m_data.Clear();
            m_data.AddRange(datalist);
            m_RewardText.text = text;
            m_BoxAnimLoop.SetActive(true);
            m_BoxAnimOpen.SetActive(false);
            m_StartGetRewardAnim = false;
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Box);
            ShowPanelDirect(UIPanelType.RandomRewardPanel, false);
        }

        public void GetButtonClick()
        {
            if (!m_StartGetRewardAnim)
            {
                m_StartGetRewardAnim = true;
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_BoxAnimLoop.SetActive(false);
                m_BoxAnimOpen.SetActive(true);
                // The one-second delay leaves the open-box object on screen before the reward
                // panel replaces this one.
                Singleton<UnityTimer>.Instance.StartTimer(1f, () =>
                {
                    Singleton<GameUIManager>.Instance.OpenGetRewardPanel(m_data, false);
                    ClosePanelDirect(true);
                });
            }
        }

    }
}
