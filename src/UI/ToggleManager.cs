/*
 * Runs a group of ToggleBaseItem tabs as a single-selection set and forwards selection changes to
 * an outer IToggleManager. Indices exchanged with items and the outer manager are 1-based;
 * m_SelectIndex and m_LastSelectIndex are 0-based list positions. Init wires every item and
 * applies the starting selection with forced sprite updates. Each new click updates the sprites
 * and moves the selected tab to the top of the sibling order before notifying the outer manager.
 */
using UnityEngine;
using System.Collections.Generic;
using PelviRio;

namespace Garvibex.UI
{
    public class ToggleManager : MonoBehaviour, IToggleManager
    {
        public List<ToggleBaseItem> m_ToggleItem = new List<ToggleBaseItem>();

        private IToggleManager m_Manager = null;
        private int m_SelectIndex = 0;
        private int m_LastSelectIndex;

        /// <summary>
        /// A selectIndex below 1 is raised to 1, e.g. 0 selects the first item (position 0).
        /// </summary>
        public void Init(IToggleManager manager, int selectIndex = 1)
        {
            m_Manager = manager;
            for (int i = 0; i < m_ToggleItem.Count; ++i)
            {
                m_ToggleItem[i].Init(this, i + 1);
            }
            selectIndex = selectIndex < 1 ? 1 : selectIndex;
            m_SelectIndex = selectIndex - 1;
            m_LastSelectIndex = m_SelectIndex;
            RefreshToggleItemShow(true);
        }

        public void ToggleClick(int index)
        {
            // Clicks are ignored when no outer manager is set or the clicked tab is already
            // selected.
            if (m_Manager != null && m_SelectIndex != (index - 1))
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_LastSelectIndex = m_SelectIndex;
                m_SelectIndex = index - 1;
                RefreshToggleItemShow(false);
                m_Manager.ToggleClick(index);
            }
        }

        /// <summary>
        /// Assumes a non-empty list. Moves the previous tab back to sibling index position+1 and
        /// sends the selected tab past the end so it draws last. E.g. with 3 items, switching from
        /// first to second puts item 0 at sibling 1 and item 1 at 4, which Unity clamps to the last
        /// slot.
        /// </summary>
        private void RefreshToggleItemShow(bool force)
        {
            for (int i = 0; i < m_ToggleItem.Count; ++i)
            {
                bool ison = i == m_SelectIndex ? true : false;
                m_ToggleItem[i].IsOn(ison, force);
            }
            m_ToggleItem[m_LastSelectIndex].transform.SetSiblingIndex(m_LastSelectIndex + 1);
            m_ToggleItem[m_SelectIndex].transform.SetSiblingIndex(m_ToggleItem.Count + 1);
        }
    }
}
