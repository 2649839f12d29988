/*
 * Binds a team member's data to a draggable list cell and draws its portrait sprite and name.
 * ClearData removes the binding.
 */
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// A team member's portrait and name on the level panel.
    /// </summary>
    public class CharShowItem : DragItem
    {
        public Image m_Portrait;
        public Text m_Name;

        private CharShowItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            m_Data = (CharShowItemData)data;
            Refresh();
        }

        public override void Refresh()
        {
            // Nothing is redrawn without bound data or when the member lacks its character record,
            // so the cell keeps whatever it showed before.
            if (m_Data != null && m_Data.Data.Data != null)
            {
                m_Portrait.sprite = SpriteUtility.GetSprite(m_Data.Data.Data.ProfileName);
                m_Name.text = m_Data.Data.Data.Name;
            }
        }
    }
}
