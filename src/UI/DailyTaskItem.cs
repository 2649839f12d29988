/*
 * Draws one daily task as a grid entry: its description, a progress bar with a count, the reward's
 * icon and amount, and one of three state markers. InitItem redraws when it is given a different
 * data object. Refresh picks the visible marker from RewardType and then recolours the reward
 * sprites and texts to match that state through GameUIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class DailyTaskItem : DragItem
    {
        public UnityEngine.UI.Image m_RewardImage;
        public UnityEngine.UI.Text m_RewardCount;
        public UnityEngine.UI.Text m_TaskDes;
        public Slider m_ProgressSlider;
        public Text m_SliderText;

        public GameObject m_RotImage;
        public GameObject m_InProgressObj;
        public GameObject m_CompleteObj;
        public GameObject m_CanRewardObj;

        public List<RewardItemSprite> m_RewardItemSprites;
        public List<RewardItemText> m_RewardItemText;

        private DailyTaskItemData m_Data;

        public DailyTaskItemData Data { get { return m_Data; } }

        public override void InitItem(IDragItemData data)
        {
            // The cast throws for any other IDragItemData type. A different data object always
            // triggers a redraw.
            DailyTaskItemData d = (DailyTaskItemData)data;
            if (m_Data != d || m_Data.HadCount != d.HadCount || m_Data.RewardType != d.RewardType)
            {
                m_Data = d;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_TaskDes.text = m_Data.Data.TaskDes;
                // Exactly one of the three marker objects is shown per state, and the rotating
                // image appears only in the CanReward state. Any other RewardType leaves the
                // markers as they were.
                if(m_Data.RewardType == UIRewardType.InProgress)
                {
                    m_InProgressObj.SetActive(true);
                    m_CanRewardObj.SetActive(false);
                    m_CompleteObj.SetActive(false);
                    m_RotImage.SetActive(false);
                }
                else if(m_Data.RewardType == UIRewardType.CanReward)
                {
                    m_InProgressObj.SetActive(false);
                    m_CanRewardObj.SetActive(true);
                    m_CompleteObj.SetActive(false);
                    m_RotImage.SetActive(true);
                }
                else if(m_Data.RewardType == UIRewardType.Complete)
                {
                    m_InProgressObj.SetActive(false);
                    m_CanRewardObj.SetActive(false);
                    m_CompleteObj.SetActive(true);
                    m_RotImage.SetActive(false);
                }
                // The float cast avoids integer division. For example, HadCount 3 and NeedCount 5
                // give a fill of 0.6 and the text "3/5".
                m_ProgressSlider.value = (float)m_Data.HadCount / m_Data.Data.NeedCount;
                m_SliderText.text = string.Format("{0}/{1}", m_Data.HadCount, m_Data.Data.NeedCount);
                // The icon and amount come from the task's configured reward, not from progress.
                m_RewardImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Reward.Data.ItemIcon);
                m_RewardCount.text = m_Data.Data.Reward.Count.ToString();
                // Both the sprite list and the text list are switched to the same reward state as
                // the markers above.
                GameUIManager.Instance.ChangeAllRewardUIType(m_RewardItemSprites, m_Data.RewardType);
                GameUIManager.Instance.ChangeAllRewardUIType(m_RewardItemText, m_Data.RewardType);
            }
        }

        private void OnItemClick(EquipItemData data)
        {
            GameUIManager.Instance.OpenItemInfo(data);
        }

        public void OnClick()
        {
            // Forwards the click to the bound data object.
            m_Data.OnClick();
        }
    }
}
