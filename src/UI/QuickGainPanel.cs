/*
 * Lists where an item can be obtained. It shows the item, one row for each gain level that
 * resolves to at least one level, and two fixed store rows at the end. Each row's data carries one
 * of this panel's click handlers. Each handler plays the click sound and closes the panel before,
 * or after, opening the next screen.
 */
using UnityEngine;
using PelviRio;
using PelviRio.UI;
using System.Collections.Generic;

namespace Garvibex.UI
{
    public class QuickGainPanel : UIPanelBase
    {
        public UGUI_Gird m_Gird;

        public RewardItemInfo m_ItemInfo;
        public void InitPanel(int itemid)
        {
            ItemData itemdata = ItemDataManager.Instance.GetData(itemid);
            // An unknown item id leaves the panel unopened, with no rows built.
            if (itemdata != null)
            {
                m_ItemInfo.Init(itemdata, 1);
                m_Gird.ClearData(true);
                m_Gird.ClearItem();
                for (int i = 0; i < itemdata.ItemGain.Count; i++)
                {
                    Level_QuickGainItemData data = new Level_QuickGainItemData(itemdata.ItemGain[i],
                        OnItemClick);
                    // Gain ids that resolve to no levels are skipped, so a row never starts an
                    // empty level list.
                    if (data.Level.Count > 0)
                    {
                        m_Gird.AddData(data);
                    }
                }

                // The two store rows are added after all level rows, so they always sit at the
                // end.
                m_Gird.AddData(new CallStore_QuickGainItemData(OnCallStoreItemClick));
                m_Gird.AddData(new Divination_QuickGainItemData(OnDivnationItemClick));
                // Called once after all AddData calls so the grid lays out the full set in one
                // pass.
                m_Gird.Validate();
                ShowPanel(UIPanelType.QuickGainPanel, true, true);
            }
        }

        public void OnCallStoreItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.OpenCallStorePanel(null);
        }

        public void OnDivnationItemClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Closes only when the divination panel actually opened; otherwise this panel stays
            // visible.
            if (Singleton<GameUIManager>.Instance.OpenDivinationPanel(null))
            {
                ClosePanel();
            }
        }

        public void OnItemClick(List<int> level)
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
            Singleton<GameUIManager>.Instance.StartLevel(level);
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
