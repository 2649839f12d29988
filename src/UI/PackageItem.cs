/*
 * A grid slot that takes its PackageItemData from the drag grid, shows the item's icon and held
 * count, and forwards a click to that data's callback.
 */
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// An item slot: icon and count, or blank for an empty slot.
    /// </summary>
    public class PackageItem : DragItem
    {
        public Image m_Icon;
        public Text m_Count;

        private PackageItemData m_Data;

        public PackageItemData Data
        {
            get { return m_Data; }
        }

        /// <summary>
        /// Only drops the data; the icon and count stay as drawn until the next InitItem.
        /// </summary>
        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            m_Data = (PackageItemData)data;
            Refresh();
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                // A null item, or an item with id 0, hides the icon. The count is blank when there
                // is no held entry.
                bool hasItem = m_Data.Item != null && m_Data.Item.Id != 0;
                m_Icon.enabled = hasItem;
                if (hasItem)
                {
                    m_Icon.sprite = SpriteUtility.GetSprite(m_Data.Item.ItemIcon);
                }
                m_Count.text = m_Data.UserItem != null ? m_Data.UserItem.Count.ToString() : string.Empty;
            }
        }

        public void OnClick()
        {
            // A slot with no data ignores clicks.
            if (m_Data != null)
            {
                m_Data.OnClick();
            }
        }
    }
}
