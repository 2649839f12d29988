/*
 * Holds a list of elite level ids and an index into it. The arrow buttons move the index round the
 * list, and each move redraws the level's name, its reward names and the plays left. Plays left
 * are counted per level pool, so every level of one pool shows the same number. Starting a level
 * is allowed only while that number is above zero.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Elite levels of one pool: pick a level with the arrows, see its rewards and the plays left
    /// today, and start it.
    /// </summary>
    public class HighLevelPanel : UIPanelBase
    {
        public Text m_LevelNameText;
        public Text m_RewardText;
        public Text m_PlayTimeText;
        private List<int> m_LevelIds = new List<int>();
        private int m_Index;

        /// <summary>
        /// The list must hold at least one id, since Refresh and the arrow steps index into it.
        /// </summary>
        public void InitPanel(List<int> levelIds)
        {
            m_LevelIds = levelIds;
            m_Index = 0;
            ShowPanelDirect(UIPanelType.HighLevelPanel);
            Refresh();
        }

        private void Refresh()
        {
            LevelData data = LevelDataManager.Instance.GetData(m_LevelIds[m_Index]);
            m_LevelNameText.text = data.LevelName;
            List<string> names = new List<string>();
            List<UserItemData> rewards = HighLevelRewardDataManager.Instance.GetAllRewardByLevel(data.Id);
            // A null reward list leaves the reward text empty.
            for (int i = 0; rewards != null && i < rewards.Count; i++)
            {
                names.Add(rewards[i].Data.ItemName);
            }
            m_RewardText.text = string.Join(" ", names.ToArray());
            m_PlayTimeText.text = LeftPlayTime(data).ToString();
        }

        private int LeftPlayTime(LevelData data)
        {
            // Example: 3 allowed plays with 1 already started today in the level's pool leaves 2.
            return GameConfigDataManager.Instance.HighLevelCanPlayTime - Singleton<UserDataManager>.Instance.UserInfoData.GetHighLevelStartTime(data.LevelPool);
        }

        public void OnLeftButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Adding Count before subtracting keeps the value from going negative. With 3 levels,
            // index 0 moves to 2.
            m_Index = (m_Index + m_LevelIds.Count - 1) % m_LevelIds.Count;
            Refresh();
        }

        public void OnRightButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Wraps from the last level back to the first.
            m_Index = (m_Index + 1) % m_LevelIds.Count;
            Refresh();
        }

        public void OnStartButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            if (LeftPlayTime(LevelDataManager.Instance.GetData(m_LevelIds[m_Index])) > 0)
            {
                Singleton<GameUIManager>.Instance.StartLevel(m_LevelIds[m_Index]);
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HighLevelTimeNotEnough);
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
