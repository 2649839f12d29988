/*
 * Builds the preview text from the lottery data and then shows the panel. Each entry of the
 * drawable-item collection becomes one line: the entry's key, then the names of its item ids.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// What the summon store can give, grouped by the level it needs.
    /// </summary>
    public class CallPreViewPanel : UIPanelBase
    {
        public Text m_TitleText;
        public Text m_ItemsText;

        public void InitPanel(CallStoreType type)
        {
            m_TitleText.text = GameUtility.GetString(StringType.CallPreView_Title_Default);
            List<string> lines = new List<string>();
            foreach (KeyValuePair<int, List<int>> pair in LotteryDrawDataManager.Instance.GetCanDrowItemList())
            {
                List<string> names = new List<string>();
                for (int i = 0; i < pair.Value.Count; i++)
                {
                    names.Add(ItemDataManager.Instance.GetData(pair.Value[i]).ItemName);
                }
                // For key 3 with items named A and B this adds "3: A B". Names are separated by
                // spaces, and lines follow the order in which the returned collection enumerates.
                lines.Add(pair.Key + ": " + string.Join(" ", names.ToArray()));
            }
            m_ItemsText.text = string.Join("\n", lines.ToArray());
            ShowPanel();
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
