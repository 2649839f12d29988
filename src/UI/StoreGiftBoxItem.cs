/*
 * Draws one gift box slot, showing only its price, and passes clicks to its data's callback.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreGiftBoxItem : DragItem
    {
        public Text m_ItemValue;

        private StoreGiftBoxItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            StoreGiftBoxItemData itemdata = (StoreGiftBoxItemData)data;

            // StorePanel fills these slots directly rather than through a grid, and any new data
            // object triggers a redraw.
            if (m_Data != itemdata)
            {
                m_Data = itemdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                m_ItemValue.text = string.Format("{0}", m_Data.Data.Price);
            }
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
