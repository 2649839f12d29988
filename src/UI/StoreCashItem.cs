/*
 * Draws one cash-store row in a scrolling grid: icon, name, bundle size, price and remaining daily
 * purchases. The button is disabled when none remain, and clicks are forwarded to the row's
 * StoreCashItemData.
 */
using PelviRio.UI;
using UnityEngine.UI;

namespace Garvibex.UI
{
    public class StoreCashItem : DragItem
    {
        public Image m_ItemImage;
        public Text m_ItemName;
        public Text m_Count;
        public Text m_Price;
        public Text m_CanBuyCount;
        public Image m_BuyOutText;
        public Button m_Button;

        private StoreCashItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        }
        public override void InitItem(IDragItemData data)
        {
            StoreCashItemData ldata = (StoreCashItemData)data;
            // A recycled row redraws when it is empty or when the entry's Id or CanBuyCount
            // differs. A purchase that lowers the remaining count therefore updates the row.
            if (m_Data==null||(m_Data!=null && (m_Data.Data.Id != ldata.Data.Id || m_Data.Data.CanBuyCount !=ldata.Data.CanBuyCount)))
            {
                m_Data = ldata;
                Refresh();
            }
            return;
        }

        public override void Refresh()
        {
            if(m_Data!=null)
            {
                ItemData itemData = ItemDataManager.Instance.GetData(m_Data.Data.ItemId);
                if (itemData != null)
                {
                    m_ItemImage.sprite = SpriteUtility.GetSprite(itemData.ItemIcon);
                    m_ItemName.text = itemData.ItemName;
                }

                if (m_Data.Data.Count > 1)
                    m_Count.text = m_Data.Data.Count.ToString();
                else
                    m_Count.text = string.Empty;
                m_Price.text = m_Data.Data.Price.ToString();

                // Zero or a negative CanBuyCount counts as sold out: the button is disabled, the
                // sold-out image is shown and the label switches.
                bool bOutOfStock = m_Data.Data.CanBuyCount <= 0;
                m_Button.enabled = !bOutOfStock;
                m_BuyOutText.enabled = bOutOfStock;

                if(bOutOfStock)
                {
                    m_CanBuyCount.text = "已售空";
                }else
                {
                    m_CanBuyCount.text = string.Format("今日限购{0}次", m_Data.Data.CanBuyCount);
                }
            }
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
