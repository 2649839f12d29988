/*
 * One row of the monthly milestone list. It writes the required day count and fills reward slots
 * from the milestone's rewards, hiding any slot past the reward count. Tapping a reward opens its
 * item info through GameUIManager.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class TotalSignObject : MonoBehaviour
    {
        public Text m_NeedDay;
        public List<PackageItem> m_Items;
        public void Refresh(TotalSignData data)
        {
            m_NeedDay.text = data.NeedCount.ToString();
            for (int i = 0; i < m_Items.Count; i++)
            {
                if (i < data.Reward.Count)
                {
                    m_Items[i].gameObject.SetActive(true);
                    // The -1 argument matches the other reward grids in these panels.
                    m_Items[i].InitItem(new PackageItemData(data.Reward[i],
                        Singleton<GameUIManager>.Instance.OpenItemInfo, -1));
                }
                else
                {
                    m_Items[i].gameObject.SetActive(false);
                }
            }
        }
    }
}
