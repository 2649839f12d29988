/*
 * Runs the energy page. Refresh redraws energy against its cap, the refill price, the energy level
 * and each energy item, both on open and whenever the currency-refresh event fires. Refilling
 * charges the configured coin price once and fills energy up to the cap. Raising the level looks
 * up the next level's record. Depending on its unlock type and whether the UI manager allows the
 * level-up, it hands off to a platform purchase, charges coins or shows why it cannot.
 */
using System;
using System.Collections.Generic;
using PelviRio;
using UnityEngine.UI;

namespace Garvibex.UI
{
    /// <summary>
    /// Energy shop: the energy items, refilling energy with coins and raising the energy cap.
    /// </summary>
    public class EnergyPanel : UIPanelBase
    {
        public Text m_EnergyText;
        public Text m_BuyAllCostText;
        public Text m_EnergyLvText;
        public List<EnergyItem> m_Items = new List<EnergyItem>();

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
            Refresh();
        }

        private void RefreshCurrency(object obj, EventArgs arg)
        {
            Refresh();
        }

        private void Refresh()
        {
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            m_EnergyText.text = string.Format("{0}/{1}", (int)currency.Energy, currency.GetMaxEnergy());
            m_BuyAllCostText.text = GameConfigDataManager.Instance.BuyEnergyCoin.ToString();
            m_EnergyLvText.text = ((int)currency.EnergyLv).ToString();
            for (int i = 0; i < m_Items.Count; i++)
            {
                m_Items[i].Refresh();
            }
        }

        /// <summary>
        /// Fills energy up to the cap for the configured coin price.
        /// </summary>
        public void OnBuyAllEnergyButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            // The price is flat however much is missing: at 30 of 50 energy, 20 is added for
            // BuyEnergyCoin coins.
            int need = currency.GetMaxEnergy() - (int)currency.Energy;
            int cost = GameConfigDataManager.Instance.BuyEnergyCoin;
            // A full or overfull bar reports the maximum message and charges nothing.
            if (need <= 0)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HadLevelMax);
            }
            else if ((int)currency.Coin < cost)
            {
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
            }
            else
            {
                Singleton<UserDataManager>.Instance.AddCoin(-cost);
                Singleton<UserDataManager>.Instance.AddEnergy(need);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_BuySuccess);
                Singleton<GameAnalysisManager>.Instance.SendBuyAllEnergyEvent(cost);
                Refresh();
            }
        }

        /// <summary>
        /// Raises the energy level when the next level's condition is met; a level bought with
        /// real money goes to the platform's purchase.
        /// </summary>
        public void OnEnergyLvUpButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            UserCurrencyData currency = Singleton<UserDataManager>.Instance.UserCurrencyData;
            // A null record for the next level means the current level is the last.
            EnergyLvData next = EnergyLvDataManager.Instance.GetData((int)currency.EnergyLv + 1);
            if (next == null)
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.HadLevelMax);
            }
            else if (next.UnLockType == UnLockEnergyLvType.RMB)
            {
                // Real-money levels go straight to the platform purchase without the
                // IsEnergyCanLvUp check, and the level is not raised here.
                Singleton<PlatFormManager>.Instance.StartBuySomething(next.RMBProductId);
            }
            else if (Singleton<GameUIManager>.Instance.IsEnergyCanLvUp())
            {
                // Only a coin unlock has a price; other unlock types raise the level for free once
                // the condition holds. For example, a Coin level with UnLockValue 200 costs 200
                // coins.
                int cost = next.UnLockType == UnLockEnergyLvType.Coin ? next.UnLockValue : 0;
                currency.EnergyLv = (int)currency.EnergyLv + 1;
                // With no coin cost, the currency data is written to file directly after the level
                // is raised.
                if (cost > 0)
                {
                    Singleton<UserDataManager>.Instance.AddCoin(-cost);
                }
                else
                {
                    Singleton<UserDataManager>.Instance.WriterToFile(UserDataType.CurrencyData);
                }
                Singleton<GameAnalysisManager>.Instance.SendEnergyLvUpEvent(next, cost);
                Singleton<GameUIManager>.Instance.RefreshNewMask(NewMaskType.EnergyLvUp, false);
                Singleton<AudioManager>.Instance.Play(AudioType.Audio_LvUp);
                Refresh();
            }
            else if (next.UnLockType == UnLockEnergyLvType.Coin)
            {
                // When the condition fails, a coin unlock is treated as a coin shortage and any
                // other type as a level not yet reached.
                Singleton<GameUIManager>.Instance.OpenCoinNotEnoughPanel();
            }
            else
            {
                Singleton<GameUIManager>.Instance.ShowMessage(StringType.LevelNotReach);
            }
        }

        public void OnExitButtonClick()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            ClosePanel();
        }
    }
}
