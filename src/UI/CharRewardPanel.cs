/*
 * Lists every character reward quest as one line of name, description and state, and rebuilds the
 * list after each claim. Claiming walks the same list. For each quest in the claimable state it
 * records the claim in currency data, saves it, adds the reward item and opens a reward panel.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Character medals: each quest group's current quest and its state; claiming takes every
    /// finished quest's reward.
    /// </summary>
    public class CharRewardPanel : UIPanelBase
    {
        public Text m_QuestText;

        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.CharRewardPanel);
            Refresh();
        }

        private void Refresh()
        {
            List<string> lines = new List<string>();
            List<UserCharRewardData> list = CharRewardDataManager.Instance.GetAllRewardData();
            for (int i = 0; i < list.Count; i++)
            {
                // The third field is the state enum formatted by string.Format, so the member name
                // itself is printed.
                lines.Add(string.Format("{0} {1} {2}", list[i].Data.QuestName, list[i].Data.QuestDes, list[i].Type));
            }
            m_QuestText.text = string.Join("\n", lines.ToArray());
        }

        public void OnGetRewardButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            List<UserCharRewardData> list = CharRewardDataManager.Instance.GetAllRewardData();
            for (int i = 0; i < list.Count; i++)
            {
                // The claim is recorded and written to file before the item is added. Quests in
                // other states are skipped, and the new-mark badge is refreshed once after the
                // loop.
                if (list[i].Type == UIRewardType.CanReward)
                {
                    Singleton<UserDataManager>.Instance.UserCurrencyData.GetCharReward(list[i].Data.Id);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    Singleton<UserDataManager>.Instance.AddItem(list[i].Data.Reward);
                    Singleton<GameUIManager>.Instance.OpenGetRewardPanel(list[i].Data.Reward);
                }
            }
            Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.CharReward);
            Refresh();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
