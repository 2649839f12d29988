/*
 * Draws one coin pack row from a StoreCoinItemData: the icon at native size, the coin count, the
 * price with a yuan sign, and the bonus label. The bonus label shows the first-charge gift until
 * that pack's first purchase is recorded, and the normal gift after that. StorePanel calls
 * RefreshFirstCharge after a purchase to update it.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreCoinItem : DragItem
    {
        public Image m_ItemImage;
        public Text m_CoinCount;
        public Text m_Price;
        public Text m_GiftCount;

        private StoreCoinItemData m_Data;

        public StoreCoinItemData Data
        { get { return m_Data; } }

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            StoreCoinItemData itemdata = (StoreCoinItemData)data;

            // Redraws only when a different data object arrives.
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
                m_ItemImage.sprite = SpriteUtility.GetSprite(m_Data.Data.Icon);
                m_ItemImage.SetNativeSize();

                m_CoinCount.text = m_Data.Data.Count.ToString();
                m_Price.text = string.Format("￥{0}", m_Data.Data.Price);
                RefreshFirstCharge();
            }
        }

        public void RefreshFirstCharge()
        {
            // Reads m_Data without a null check, so it needs a row that has already been given
            // data.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFirstCharge(m_Data.Data.Id))
            {
                m_GiftCount.text = string.Format("首充送{0}", m_Data.Data.FirstGift);
            }
            else
            {
                m_GiftCount.text = string.Format("送{0}", m_Data.Data.NormalGift);
            }
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
