/*
 * Runs the summon store. The labels are rebuilt from user currency when the panel opens, after
 * each summon, and whenever the currency-refresh event fires; Start subscribes to that event and
 * OnDestroy unsubscribes. A summon first goes through Pay, which checks and deducts cash. Only
 * then does CallOne draw an item, store it and open a reward panel. Each paid summon then sends an
 * analytics event with the draws and the price charged.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Summon store: one summon (free once per cooldown) or ten, paid in cash; each result goes
    /// into user data and shows in the reward panel.
    /// </summary>
    public class CallStorePanel : UIPanelBase
    {
        public Text m_CashText;
        public Text m_CallOneCostText;
        public Text m_CallTenCostText;

        void Start()
        {
            Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler += RefreshCurrency;
        }

        void OnDestroy()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler -= RefreshCurrency;
            }
        }

        public void InitPanel()
        {
            ShowPanelDirect(UIPanelType.CallStorePanel);
            Refresh();
        }

        private void RefreshCurrency(object obj, EventArgs arg)
        {
            Refresh();
        }

        private void Refresh()
        {
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            m_CashText.text = ((int)currency.Cash).ToString();
            // While the free call is ready, the single-summon price shows 0, which matches what
            // OnCallOneButtonClick will charge.
            m_CallOneCostText.text = currency.IsFreeCallReady() ? "0" : GameConfigDataManager.Instance.CallOneStoreCost.ToString();
            m_CallTenCostText.text = GameConfigDataManager.Instance.CallTenStoreCost.ToString();
        }

        /// <summary>
        /// When cash is below cost, this opens the not-enough-cash panel and returns false without
        /// charging. A cost of 0 passes with any non-negative balance, deducts nothing and still
        /// plays the summon sound. Cash is truncated to int before the comparison.
        /// </summary>
        private bool Pay(int cost)
        {
            if ((int)Singleton<UserDataManager>.Instance.UserCurrencyData.Cash < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCashNotEnoughPanel();
                return false;
            }
            if (cost > 0)
            {
                Singleton<UserDataManager>.Instance.AddCash(-cost);
            }
            Singleton<AudioManager>.Instance.Play(AudioType.Audio_Summon);
            return true;
        }

        private UserItemData CallOne()
        {
            UserItemData item = LotteryDrawDataManager.Instance.RandomOne();
            if (item != null)
            {
                // The value AddItem returns goes to the reward panel along with the drawn item. A
                // null draw adds nothing, opens no panel and is returned as null.
                UserItemData piece = Singleton<UserDataManager>.Instance.AddItem(item);
                Singleton<GameUIManager>.Instance.OpenGetRewardPanel(item, piece);
            }
            return item;
        }

        public void OnCallOneButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            // Free status is read before paying so that the charged cost and the later
            // SetFreeCallTime agree. The free timer is restarted only after Pay succeeds.
            bool free = Singleton<UserDataManager>.Instance.UserCurrencyData.IsFreeCallReady();
            int cost = free ? 0 : GameConfigDataManager.Instance.CallOneStoreCost;
            if (Pay(cost))
            {
                if (free)
                {
                    Singleton<UserDataManager>.Instance.UserCurrencyData.SetFreeCallTime();
                }
                Singleton<GameAnalysisManager>.Instance.SendCallStoreCallOneEvent(CallOne(), cost);
                Refresh();
            }
        }

        public void OnCallTenButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            int cost = GameConfigDataManager.Instance.CallTenStoreCost;
            if (Pay(cost))
            {
                List<CallStoreItemData> list = new List<CallStoreItemData>();
                // One payment covers ten draws, and each draw opens its own reward panel. Null
                // draws are left out of the list sent to analytics, so the list can hold fewer
                // than ten entries.
                for (int i = 0; i < 10; i++)
                {
                    UserItemData item = CallOne();
                    if (item != null)
                    {
                        list.Add(new CallStoreItemData(item));
                    }
                }
                Singleton<GameAnalysisManager>.Instance.SendCallStoreCallTenEvent(list, cost);
                Refresh();
            }
        }

        public void OnPreViewButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenCallPreViewPanel(default(CallStoreType));
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanelDirect(true);
        }
    }
}
