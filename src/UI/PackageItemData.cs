/*
 * Pairs an item with a click callback for a grid slot. On click it wraps the item as an
 * EquipItemData and passes it to the callback.
 */
using PelviRio;
using PelviRio.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// One item slot: an owned item with its count, or an empty slot; a click hands the item on.
    /// </summary>
    public class PackageItemData : IDragItemData
    {
        private UserItemData m_UserItem;
        private ItemData m_Item;
        private int m_Index = -1;
        private Callback<EquipItemData> m_Callback;

        public PackageItemData(UserItemData data, Callback<EquipItemData> callback, int index)
        {
            m_UserItem = data;
            // The table row is taken from the held entry, or is null when there is no entry.
            m_Item = data != null ? data.Data : null;
            m_Callback = callback;
            m_Index = index;
        }

        /// <summary>
        /// Built from a table row alone, for slots with no held entry; the index stays -1.
        /// </summary>
        public PackageItemData(ItemData data, Callback<EquipItemData> callback)
        {
            m_Item = data;
            m_Callback = callback;
        }

        public UserItemData UserItem
        {
            get { return m_UserItem; }
        }

        public ItemData Item
        {
            get { return m_Item; }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                // The held entry is used when present, and it carries the index. Otherwise only
                // the row is sent, which is null for a slot built with neither.
                m_Callback(m_UserItem != null ? new EquipItemData(m_UserItem, EquipState.None, m_Index) : new EquipItemData(m_Item, EquipState.None));
            }
        }
    }
}
