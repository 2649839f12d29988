/*
 * Shows a purchase dialog for a store entry of kind Item, Cash or GiftBox, lets the player pick a
 * quantity from 1 to 10, and on confirm deducts coin or cash, grants the items, saves, and reports
 * the purchase. Each InitPanel overload stores the entry and its kind in m_ItemType, resets the
 * quantity to 1, fills the display and shows the panel. RefreshTotalPrice, RefreshBuyImage and
 * RefreshAddCutDownButton then read that shared state, and so do the quantity buttons and
 * OnBuyButtonClick. An InitPanel call must therefore come before any button handler runs.
 */
using PelviRio;
using UnityEngine.UI;
using UnityEngine;
namespace Garvibex.UI
{
    public class BuyItemPanel : UIPanelBase
    {
        public Image m_ItemImage;
        public GameObject m_DisCountObj;
        public Text m_DisCountValue;
        public GameObject m_TodayLimit;
        public Text m_ItemNmae; //名字
        public Text m_CountText;
        public Text m_ItemInfo;
        public Text m_ItemTotalPrice; //物品总价格
        public Text m_BuyCountText; //购买数量
        public Image m_AddButton;   //数量+
        public Image m_CutDownButton; //数量-
        public Image m_AddButtonGray;   //数量+
        public Image m_CutDownButtonGray; //数量-

        public Image m_BuyCostCash; //购买价格显示。钻石
        public Image m_BuyCostCoin; //购买价格显示。金币

        /// <summary>
        /// Price of the whole order. RefreshTotalPrice recomputes it on every quantity change, and
        /// OnBuyButtonClick charges and reports exactly this value.
        /// </summary>
        private int m_TotalPrice;
        /// <summary>
        /// Chosen quantity. The plus and minus handlers keep it between 1 and 10.
        /// </summary>
        private int m_BuyCount = 1;
        /// <summary>
        /// Only the field that matches m_ItemType is assigned by the latest InitPanel. The other
        /// two may still hold an earlier entry, or null.
        /// </summary>
        private StoreItemData m_Itemdata;
        private StoreCashData m_CashData;
        private StoreGiftBoxData m_GiftData;
        private Callback m_BuyCallBack;
        private StoreType m_ItemType = StoreType.Cash;

        public void InitPanel(StoreItemData data, Callback callback)
        {
            // The kind and quantity are set before the ItemDataManager lookup. They therefore
            // change even when the lookup returns null and the panel stays hidden.
            m_ItemType = StoreType.Item;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            m_Itemdata = data;
            ItemData itemData = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemData != null)
            {
                m_ItemImage.sprite = SpriteUtility.GetSprite(itemData.ItemIcon);
                m_TodayLimit.SetActive(false);
                // The discount badge follows the entry's IsInDisCount flag. In that same case
                // RefreshTotalPrice uses DisCountPrice.
                m_DisCountObj.SetActive(data.IsInDisCount);
                if(data.IsInDisCount)
                {
                    m_DisCountValue.text = data.RealDisCountStr;
                }

                // Count is the bundle size of one purchase, so a single unit shows no number.
                if (data.Count > 1)
                    m_CountText.text = data.Count.ToString();
                else
                    m_CountText.text = string.Empty;
                m_ItemNmae.text = itemData.ItemName;
                m_ItemInfo.text = itemData.ItemDes;
                m_BuyCountText.text = m_BuyCount.ToString();

                m_BuyCostCash.enabled = false;
                m_BuyCostCoin.enabled = true;
                RefreshTotalPrice();
                RefreshBuyImage();
                RefreshAddCutDownButton();
                ShowPanel(UIPanelType.BuyItemPanel, true, true);
            }
        }

        public void InitPanel(StoreCashData data, Callback callback)
        {
            m_ItemType = StoreType.Cash;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            m_CashData = data;
            ItemData itemData = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemData != null)
            {
                m_ItemImage.sprite = SpriteUtility.GetSprite(itemData.ItemIcon);
                m_DisCountObj.SetActive(false);

                // Cash entries show the daily-limit marker. RefreshAddCutDownButton also greys the
                // plus button for them once the quantity reaches CanBuyCount.
                m_TodayLimit.SetActive(true);
                if (data.Count > 1)
                    m_CountText.text = data.Count.ToString();
                else
                    m_CountText.text = string.Empty;
                m_ItemNmae.text = itemData.ItemName;
                m_ItemInfo.text = itemData.ItemDes;
                m_BuyCountText.text = m_BuyCount.ToString();
                RefreshTotalPrice();
                RefreshBuyImage();
                RefreshAddCutDownButton();
                ShowPanel(UIPanelType.BuyItemPanel, true, true);
            }
        }

        public void InitPanel(StoreGiftBoxData data, Callback callback)
        {
            m_ItemType = StoreType.GiftBox;
            m_BuyCallBack = callback;
            m_BuyCount = 1;
            m_GiftData = data;
            ItemData itemData = ItemDataManager.Instance.GetData(data.ItemId);
            if (itemData != null)
            {
                m_ItemImage.sprite = SpriteUtility.GetSprite(itemData.ItemIcon);
                m_DisCountObj.SetActive(false);
                m_TodayLimit.SetActive(false);
                
                // Gift boxes never show a bundle size. A purchase grants one unit per chosen
                // quantity.
                m_CountText.text = string.Empty;
                m_ItemNmae.text = itemData.ItemName;
                m_ItemInfo.text = itemData.ItemDes;
                m_BuyCountText.text = m_BuyCount.ToString();
                RefreshTotalPrice();
                RefreshBuyImage();
                RefreshAddCutDownButton();
                ShowPanel(UIPanelType.BuyItemPanel, true, true);
            }
        }
        /// <summary>
        /// Multiplies the unit price by m_BuyCount and shows the result, using DisCountPrice for a
        /// discounted Item. For example, DisCountPrice 80 at quantity 3 gives 240. If m_ItemType
        /// matches none of the three branches, the previous total is shown again.
        /// </summary>
        public void RefreshTotalPrice()
        {
            if(m_ItemType == StoreType.Item)
            {
                if(m_Itemdata.IsInDisCount)
                {
                    m_TotalPrice = m_Itemdata.DisCountPrice * m_BuyCount;
                }else
                {
                    m_TotalPrice = m_Itemdata.Price * m_BuyCount;
                }
            }else if(m_ItemType == StoreType.Cash)
            {
                m_TotalPrice = m_CashData.Price * m_BuyCount;
            }else if (m_ItemType == StoreType.GiftBox)
            {
                m_TotalPrice = m_GiftData.Price * m_BuyCount;
            }
            m_ItemTotalPrice.text = m_TotalPrice.ToString();
        }

        /// <summary>
        /// 刷新显示，钻石还是金币。
        /// </summary>
        private void RefreshBuyImage()
        {
            // Both icons are hidden first so that exactly one ends up visible: coin for Item and
            // GiftBox, cash for any other kind.
            m_BuyCostCash.enabled = false;
            m_BuyCostCoin.enabled = false;
            if(m_ItemType == StoreType.Item || m_ItemType == StoreType.GiftBox)
            {
                m_BuyCostCoin.enabled = true;
            }else
            {
                m_BuyCostCash.enabled = true;
            }
        }
        public void OnAddButtonClick()
        {
            // 10 is the hard upper bound. A click at 10 does nothing, not even the click sound.
            if(m_BuyCount < 10)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_BuyCount++;
                m_BuyCountText.text = m_BuyCount.ToString();
                RefreshTotalPrice();
                RefreshAddCutDownButton();
            }
        }

        public void OnCutDownButtonClick()
        {
            // The quantity never drops below 1, and a click at 1 is silent.
            if(m_BuyCount >1)
            {
                Singleton<AudioManager>.Instance.PlayButtonClick();
                m_BuyCount--;
                m_BuyCountText.text = m_BuyCount.ToString();
                RefreshTotalPrice();
                RefreshAddCutDownButton();
            }
        }

        private void RefreshAddCutDownButton()
        {
            // Each button has a normal and a grey image, and exactly one of each pair is enabled.
            // Plus turns grey at 10, or for Cash once the quantity reaches CanBuyCount; for
            // example, CanBuyCount 2 greys it at quantity 2. The && stops first for other kinds,
            // so m_CashData is only read for Cash.
            bool CutDownGray = (m_BuyCount <= 1);
            m_CutDownButton.enabled = !CutDownGray;
            m_CutDownButtonGray.enabled = CutDownGray;
            bool AddGray = m_BuyCount >= 10 |(m_ItemType == StoreType.Cash && m_BuyCount >= m_CashData.CanBuyCount);
            m_AddButton.enabled = !AddGray;
            m_AddButtonGray.enabled = AddGray;
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }

        public void OnBuyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Item and GiftBox are paid in coin, checked against the stored total.
            if(m_ItemType == StoreType.Item || m_ItemType == StoreType.GiftBox)
            {
                if(Singleton<UserDataManager>.Instance.UserCurrencyData.Coin >= m_TotalPrice)
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_BuySuccess);
                    // Coin is deducted by adding the negated total.
                    Singleton<UserDataManager>.Instance.AddCoin(-m_TotalPrice,false,true);
                    int buyItemId = 0, buyCount = 0;
                    if(m_ItemType == StoreType.Item)
                    {
                        buyItemId = m_Itemdata.ItemId;
                        // An Item grants its bundle size times the quantity; for example, a bundle
                        // of 5 bought 3 times gives 15 units.
                        buyCount = m_Itemdata.Count * m_BuyCount;
                        Singleton<UserDataManager>.Instance.AddItem(new UserItemData(m_Itemdata.ItemId, buyCount));
                    }else if(m_ItemType == StoreType.GiftBox)
                    {
                        buyItemId = m_GiftData.ItemId;
                        buyCount = m_BuyCount;
                        Singleton<UserDataManager>.Instance.AddItem(new UserItemData(m_GiftData.ItemId, buyCount));
                    }
                    
                    // Currency and inventory are both written to file, so the spend and the grant
                    // are saved together.
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.PackageData);
                    // The panel closes before the caller's callback runs. The success message and
                    // the analytics event, carrying the item id, unit count and total, come after.
                    ClosePanel();
                    if (m_BuyCallBack!=null)
                    {
                        m_BuyCallBack();
                    }
                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.BuyItem_BuySuccess);
                    Singleton<GameAnalysisManager>.Instance.SendBuyItemEvent(m_ItemType, buyItemId, buyCount, m_TotalPrice);
                }else
                {
                    //Coin不够。
                    ClosePanel();
                    // When coin is short, nothing is deducted and the coin-shortage panel opens
                    // instead.
                    Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
                }
            }else if(m_ItemType == StoreType.Cash)
            {
                if (Singleton<UserDataManager>.Instance.UserCurrencyData.Cash >= m_TotalPrice)
                {
                    Singleton<AudioManager>.Instance.Play(AudioType.Audio_BuySuccess);
                    // A cash purchase also counts toward the BuyCashItem daily task, and records
                    // m_BuyCount purchases against the cash entry's Id.
                    Singleton<UserDataManager>.Instance.AddCash(-m_TotalPrice, true, true);
                    Singleton<UserDataManager>.Instance.UserInfoData.AddDailyTaskCount(DailyTaskType.BuyCashItem, false);
                    Singleton<UserDataManager>.Instance.UserInfoData.BuyCashItem(m_CashData.Id, m_BuyCount);
                    // Units granted are the entry's Count times the quantity.
                    Singleton<UserDataManager>.Instance.AddItem(new UserItemData(m_CashData.ItemId, m_CashData.Count * m_BuyCount));
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.InfoData); 
                    ClosePanel();
                    if (m_BuyCallBack != null)
                    {
                        m_BuyCallBack();
                    }

                    Singleton<GameUIManager>.Instance.ShowMessage(StringType.BuyItem_BuySuccess);
                    // The count reported here is the chosen quantity, not the granted unit total.
                    Singleton<GameAnalysisManager>.Instance.SendBuyItemEvent(m_ItemType, m_CashData.ItemId, m_BuyCount, m_TotalPrice);
                }
                else
                {
                    //Cash不够。
                    ClosePanel();
                    // When cash is short, nothing is deducted and the cash-shortage panel opens.
                    Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                }
            }
        }
    }
}
