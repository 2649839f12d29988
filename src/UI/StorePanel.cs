/*
 * Runs the store screen with four tabs (cash, gift box, item and coin), switched through the
 * toggle manager. Opening or switching sets the selected type, then rebuilds the visible grid, the
 * character image and the dialog line, whose id is derived from the type. Cash, gift box and item
 * clicks open the shared buy panel with a callback that refreshes the dialog, and for cash also
 * the grid. Coin clicks start a platform purchase whose success path is BuySuccessCallBack, which
 * grants coins and recharge event rewards.
 */
using PelviRio;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using PelviRio.UI;
using DG.Tweening;
using System.Linq;

namespace Garvibex.UI
{
    public class StorePanel : UIPanelBase, IToggleManager
    {
        public Image m_Char_Qihong;
        public Image m_Char_Longjing;
        public Image m_Char_Gongmei;
        public DialogPanel m_Dialog;
        public GameObject m_LoadingImg;
        public UGUI_Gird m_CashGird;
        public UGUI_Gird m_ItemGird;
        public UGUI_Gird m_CoinGird;
        public ToggleManager m_ToggleManager;
        public BuySuccessPanel m_BuySuccessPanel;

        public GameObject m_GiftBoxObject;
        public List<StoreGiftBoxItem> m_GiftBox;
        public Animator m_StoreAnimation;

        /// <summary>
        /// The selected tab. Every grid, dialog and character choice reads it, so it must be set
        /// before those refreshes run.
        /// </summary>
        private StoreType m_SelectStoreType = StoreType.Cash;

        //发送过InitMsgToAppStore
        private bool m_HadSendInitMsgToAppStore = false;

        void Start()
        {
            RegisterEvent();
        }

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        private void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshAppStoreProductHandler += RefreshAppStoreProduct;
        }

        private void UnRegisterEvent()
        {
            // Removal is skipped when the event singleton instance is null.
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshAppStoreProductHandler -= RefreshAppStoreProduct;
            }
        }

        private void RefreshAppStoreProduct(object obj, EventArgs arg)
        {
            
        }

        public void InitPanel(StoreType type)
        {
            // The type is stored before the toggle and grid setup so that both use the requested
            // tab.
            m_SelectStoreType = type;
            m_ToggleManager.Init(this, (int)type);

            InitGird();
            RefreshCharImage();
            // The dialog and tutorial start after the opening animation, not here.
            ShowPanelDirect(UIPanelType.StorePanel, false);
        }

        protected override void DoSomethingAfterOpenAnim()
        {
            InitDialog();

            //开启商店引导
            if(!Singleton<UserDataManager>.Instance.UserInfoData.IsTutorialComplete(179001))
            {
                TutorialData data = new TutorialData();
                data.SetTutorialData(179001, "StorePlot");
                Singleton<GameUIManager>.Instance.StartTutorial(data, null);
            }

            base.DoSomethingAfterOpenAnim();
        }

        private void InitDialog()
        {
            // Dialog ids are the type's value times ten plus a step: 1 on open, 2 after a
            // purchase, 3 on a character click. For example, a type with value 2 gives 21, 22 and
            // 23.
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 1);
            ChangeDiglog(type);
        }

        private void InitGird()
        {
            // All four containers are hidden first, so only the selected tab's container shows.
            m_CashGird.gameObject.SetActive(false);
            m_GiftBoxObject.SetActive(false);
            m_ItemGird.gameObject.SetActive(false);
            m_CoinGird.gameObject.SetActive(false);

            if (m_SelectStoreType == StoreType.Cash)
            {
                m_CashGird.gameObject.SetActive(true);
                List<StoreCashData> cashList = StoreCashDataManager.Instance.GetALLDataTodayShow();

                // The cash grid is cleared and rebuilt on every visit from the entries listed for
                // today.
                m_CashGird.ClearData(true);
                for (int i = 0; i < cashList.Count; i++)
                {
                    m_CashGird.AddData(new StoreCashItemData(cashList[i], OnCashItemClick));
                }
                m_CashGird.Validate();
            }
            else if (m_SelectStoreType == StoreType.GiftBox)
            {
                m_GiftBoxObject.SetActive(true);

                List<StoreGiftBoxData> boxList = StoreGiftBoxDataManager.Instance.GetAllData();

                // Gift boxes use fixed slots, and a slot with no entry at its index is left as it
                // was.
                for (int i = 0; i < m_GiftBox.Count; i++)
                {
                    if(i < boxList.Count)
                    {
                        m_GiftBox[i].InitItem(new StoreGiftBoxItemData(boxList[i], OnGiftItemClick));
                    }
                }
            }
            else if (m_SelectStoreType == StoreType.Item)
            {
                m_ItemGird.gameObject.SetActive(true);

                List<StoreItemData> ItemList = StoreItemDataManager.Instance.GetAllStoreItemData();

                // Item and coin grids fill only once; later visits reuse the rows and redraw
                // them, so a discount that started or ended shows.
                if(m_ItemGird.Items.Count == 0)
                {
                    m_ItemGird.ClearData(true);
                    for (int i = 0; i < ItemList.Count; i++)
                    {
                        m_ItemGird.AddData(new StoreItemItemData(ItemList[i], OnItemClick));
                    }
                    m_ItemGird.Validate();
                }
                else
                {
                    for (int i = 0; i < m_ItemGird.Items.Count; i++)
                    {
                        m_ItemGird.Items[i].Refresh();
                    }
                }
            }
            else if (m_SelectStoreType == StoreType.Coin)
            {
                m_CoinGird.gameObject.SetActive(true);
                // The coin grid is built once from the first three coin packs. Later visits keep
                // the existing rows unchanged.
                if (m_CoinGird.Items.Count == 0)
                {
                    List<StoreCoinData> coinList = StoreCoinDataManager.Instance.GetFirstThreeData();
                    RefreshCoinItemGird(coinList);
                }
            }
        }

        private void RefreshCoinItemGird(List<StoreCoinData> data)
        {
            // Hides the loading image once the rows are built.
            m_LoadingImg.SetActive(false);
            m_CoinGird.ClearData(true);
            for (int i = 0; i < data.Count; i++)
            {
                m_CoinGird.AddData(new StoreCoinItemData(data[i], OnCoinItemClick));
            }
            m_CoinGird.Validate();
        }

        private void OnCashItemClick(StoreCashData data)
        {
            // A cash purchase rebuilds the current grid and then shows the after-purchase dialog.
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshPanelWhenBuyCashItem, null);
        }

        private void OnGiftItemClick(StoreGiftBoxData data)
        {
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshDiglogWhenBuy, null);
        }

        private void OnItemClick(StoreItemData data)
        {
            Singleton<GameUIManager>.Instance.OpenBuyItemPanel(data, RefreshDiglogWhenBuy, null);
        }

        private void OnCoinItemClick(StoreCoinData data)
        {
            // Only starts the platform purchase by product name; coins are granted later in
            // BuySuccessCallBack.
            Singleton<PlatFormManager>.Instance.StartBuySomething(data.ProductName);
        }

        //调用后需要刷新商店界面
        public void BuySuccessCallBack(StoreCoinData data)
        {            
            //刷新充值活动
            ActiveData rechargedata = ActiveDataManager.Instance.GetActiveDataByType(ActiveType.Recharge);
            // Recharge event progress counts only the pack's base coin count, not its gift.
            if (rechargedata != null && rechargedata.IsOpen)
            {
                //先获取进度
                Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveCount(rechargedata.Id, data.Count);

                int progress = Singleton<UserDataManager>.Instance.UserCurrencyData.GetChargeAcitveCount(rechargedata.Id);

                //后检查进度并发送活动奖励
                if (!Singleton<UserDataManager>.Instance.UserCurrencyData.IsChargeActiveGet(rechargedata.Id) && progress >= rechargedata.ActiveArg1)
                {
                    // The reward is marked as taken before the notice is sent, so later purchases
                    // past the threshold send no second notice. For example, with a threshold of
                    // 1000, two 600 packs send the notice on the second purchase only.
                    Singleton<UserDataManager>.Instance.UserCurrencyData.AddChargeActiveGet(rechargedata.Id);

                    //发放通知消息
                    UserNoticeData mailbox = new UserNoticeData(rechargedata.GetReChargeCountCount(), NoticeType.BonusNotice);
                    // The reward arrives as a BonusNotice, which NoticeInfoPanel deletes from the
                    // box once it is claimed.
                    Singleton<UserDataManager>.Instance.UserNoticeBoxData.AddNotice(mailbox);
                }
            }

            //发放金币
            int addCount = data.Count;

            // First-charge state is checked before it is recorded, so the first purchase gets
            // FirstGift. For example, 600 coins with a gift of 60 grants 660; later purchases add
            // NormalGift instead.
            if (Singleton<UserDataManager>.Instance.UserCurrencyData.IsFirstCharge(data.Id))
            {
                addCount += data.FirstGift;
                Singleton<UserDataManager>.Instance.UserCurrencyData.AddFirstCharge(data.Id);
            }
            else
            {
                addCount += (data.NormalGift);
            }

            Singleton<UserDataManager>.Instance.AddCoin(addCount, true, true);

            //打开购买成功界面
            m_BuySuccessPanel.Init(data.Icon, addCount);

            // After AddFirstCharge, the matching row's bonus label switches to the normal gift.
            RefreshCoinItemState(data);
        }

        private void RefreshCoinItemState(StoreCoinData data)
        {
            for (int i = 0; i < m_CoinGird.Items.Count; i++)
            {
                // Every coin grid row must be a StoreCoinItem with data for this cast and lookup
                // to work. Only the first row with the pack's id is refreshed.
                StoreCoinItem item = (StoreCoinItem)m_CoinGird.Items[i];
                if(item.Data.Data.Id == data.Id)
                {
                    item.RefreshFirstCharge();
                    break;
                }
            }
        }

        private void RefreshPanelWhenBuyCashItem()
        {
            // Rebuilds the current grid before showing the after-purchase dialog.
            InitGird();
            RefreshDiglogWhenBuy();
        }

        private void RefreshDiglogWhenBuy()
        {
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 2);
            ChangeDiglog(type);
        }

        //在按钮触发
        public void OnCharImageClick()
        {
            DialogType type = (DialogType)((int)m_SelectStoreType * 10 + 3);
            ChangeDiglog(type);
        }

        private void ChangeDiglog(DialogType type)
        {
            m_Dialog.ShowDialog(type, true, 2.0f);
        }

        //在按钮触发
        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            m_HadSendInitMsgToAppStore = false;
            m_Dialog.StopDialog();
            ClosePanelDirect(true);
        }

        #region IToggleManager接口
        public void ToggleClick(int index)
        {
            StoreType newtype = (StoreType)index;
            // Clicking the active tab does nothing. A new tab refreshes the dialog, grid and
            // character, in that order.
            if (m_SelectStoreType != newtype)
            {
                m_SelectStoreType = newtype;
                InitDialog();
                InitGird();
                RefreshCharImage();
            }
        }
        #endregion
      
        private void RefreshCharImage()
        {
            // All three images are hidden first so exactly one stays visible: one shared by cash
            // and item, one for gift box, and one for every other type.
            m_Char_Qihong.enabled = false;
            m_Char_Longjing.enabled = false;
            m_Char_Gongmei.enabled = false;

            if (m_SelectStoreType == StoreType.Cash || m_SelectStoreType == StoreType.Item)
            {
                m_Char_Longjing.enabled = true;
            }
            else if(m_SelectStoreType == StoreType.GiftBox)
            {
                m_Char_Gongmei.enabled = true;
            }
            else
            {
                m_Char_Qihong.enabled = true;
            }
        }
    }
}
