/*
 * Renders one row of the quick-gain list from a QuickGainItemData, choosing its layout by the
 * data's Type. Level rows show the level number and unlock the button only once the player has
 * reached that level. Call-store and divination rows always have their button enabled. OnClick
 * forwards to the data object, which holds the panel's callback.
 */
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using PelviRio;

namespace Garvibex.UI
{
    public class QuickGainItem : DragItem
    {
        public Text m_LevelDefaultText;
        public Text m_LevelText;

        public Button m_Button;
        public Image m_ButtonBg;
        public Text m_ButtonText;

        public RewardItemSprite m_BG;
        public RewardItemText m_Text;
        private QuickGainItemData m_Data;
        public override void InitItem(IDragItemData data)
        {
            QuickGainItemData newdata = (QuickGainItemData)data;
            if (m_Data == null || m_Data != null)
            {
                m_Data = newdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                bool click = false;
                switch (m_Data.Type)
                {
                    case QuickGainType.Level:
                        {
                            Level_QuickGainItemData data = (Level_QuickGainItemData)m_Data;
                            // Only the first id in the list is displayed, even when the data holds
                            // a whole high-level pool.
                            int level = GameUtility.GetLevelByLevelId(data.Level[0]);
                            m_LevelDefaultText.text = "第              关";
                            m_LevelText.enabled = true;
                            m_LevelText.text = level.ToString();
                            // Reachable when the displayed level is at or below the player's
                            // current level index. For example, level 5 with index 7 is clickable;
                            // level 9 with index 7 is not.
                            click = level <= Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex;
                            if (click == true)
                            {
                                m_BG.SetRewardType(UIRewardType.InProgress, false);
                                m_Text.SetRewardType(UIRewardType.InProgress, false);
                            }
                            else
                            {
                                m_BG.SetRewardType(UIRewardType.Complete, false);
                                m_Text.SetRewardType(UIRewardType.Complete, false);
                            }
                            // The label and the Button component both follow click, so a locked
                            // level shows a different label and cannot be pressed.
                            m_ButtonText.text = click == true ? "前往" : "未通关";
                            m_Button.enabled = click;
                        }
                        break;
                    case QuickGainType.CallStore:
                    case QuickGainType.Divination:
                        {
                            m_LevelText.enabled = false;
                            // One shared branch serves both store types, with the label chosen by
                            // Type.
                            m_LevelDefaultText.text = m_Data.Type == QuickGainType.CallStore ? "召唤屋" : "占卜屋";
                            m_ButtonText.text = "前往";
                            m_Button.enabled = true;
                        }
                        break;
                }
            }
        }

        public void OnClick()
        {
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }
}
