/*
 * Draws one item store row: icon and name from the item table, then either the discount badge with
 * the discounted price or the normal price. The background and text look are chosen by item type,
 * with Cash-type items using CanReward and all others InProgress.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreItemItem : DragItem
    {
        public RewardItemSprite m_ItemBg;
        public RewardItemText m_ItemNameText;
        public RewardItemText m_PriceText;
        public Image m_ItemImage;
        public Text m_ItemName;
        public Text m_Count;
        public GameObject m_DisCount;
        public Text m_DisCountValue;
        public Text m_Price;

        private StoreItemItemData m_Data;

        public override void ClearData()
        {
            m_Data = null;
        }

        public override void InitItem(IDragItemData data)
        {
            StoreItemItemData itemdata = (StoreItemItemData)data;

            // Redraws on first fill, or when the entry id or its discount state differs. A new
            // data object with the same id and discount state is not stored, so the row keeps the
            // earlier object and its callback.
            if (m_Data == null ||(m_Data != null && (m_Data.Data.Id != itemdata.Data.Id || m_Data.Data.IsInDisCount != itemdata.Data.IsInDisCount)))
            {
                m_Data = itemdata;
                Refresh();
            }
        }

        public override void Refresh()
        {
            if (m_Data != null)
            {
                ItemData itemdata = ItemDataManager.Instance.GetData(m_Data.Data.ItemId);
                // An id missing from the item table leaves the previous icon and name in place and
                // uses the InProgress look.
                if (itemdata != null)
                {
                    m_ItemImage.sprite = SpriteUtility.GetSprite(itemdata.ItemIcon);
                    m_ItemName.text = itemdata.ItemName;
                }

                if(m_Data.Data.IsInDisCount)
                {
                    m_DisCount.SetActive(true);
                    m_DisCountValue.text = m_Data.Data.RealDisCountStr;
                    m_Price.text = m_Data.Data.DisCountPrice.ToString();
                }
                else
                {
                    m_DisCount.SetActive(false);
                    m_Price.text = m_Data.Data.Price.ToString();
                }

                UIRewardType type = UIRewardType.InProgress;
                if (itemdata != null && itemdata.ItemType == ItemType.Cash)
                {
                    type = UIRewardType.CanReward;
                }

                m_ItemBg.SetRewardType(type, false);
                m_ItemNameText.SetRewardType(type, false);
                m_PriceText.SetRewardType(type, false);
            }
        }

        public void OnClick()
        {
            m_Data.OnClick();
        }
    }
}
