/*
 * Shows the player's coin, cash and energy and opens the matching store or energy panel from their
 * buttons. Coin and cash are written to two text pairs whenever RefreshUserCurrencyHandler fires,
 * and once directly at Start. Energy is not event-driven. If its text is active at Start, Update
 * polls it about once a second as value/max and shows the recovery countdown while below the cap.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using PelviRio;
using System;
using UnityEngine.EventSystems;

namespace Garvibex.UI
{
    public class UICurrencyPanel : UIPanelBase
    {
	    public Text m_Coin1;
	    public Text m_Cash1;
	    public Text m_Energy;
	    public Text m_Cash2;
	    public Text m_Coin2;
	    public Text m_EnergyReplyTime;
	    public GameObject m_Type1;
		public GameObject m_Type2;
		public GameObject m_EnergyReplyObj;
		float m_Timer;
		/// <summary>
		/// Captured once in Start from whether the energy text is active. Toggling that text later
		/// neither starts nor stops the per-second refresh.
		/// </summary>
		bool m_ShowEnergy;
		CurrencyType m_SelectType = CurrencyType.ShowAll;
		public CurrencyType SelectType{
			get{ return m_SelectType; }
		}

        void Start()
        {
			// Filled directly once here, because the handler otherwise only runs when the currency
			// event fires.
			Refresh(this,null);
			RegisterEvent();
			m_ShowEnergy = m_Energy.gameObject.activeSelf;
			RefreshEnergy ();
        }

		void Update(){
			if (m_ShowEnergy) {
				m_Timer += Time.deltaTime;
				// Reset to zero instead of subtracting one, so each tick drops the overshoot and
				// the interval runs slightly over a second.
				if (m_Timer > 1) {
					m_Timer = 0;
					RefreshEnergy ();
				}
			}
		}

        void OnDestroy()
        {
            UnRegisterEvent();
        }

        #region EventRegion

        public void RegisterEvent()
        {
            Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler += Refresh;
        }

        public void UnRegisterEvent()
        {
            if (Singleton<EventSystem>.Instance != null)
            {
                Singleton<EventSystem>.Instance.RefreshUserCurrencyHandler -= Refresh;
            }
        }

        #endregion

        #region Button
        public void OnCoinButtonDown()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Coin);
        }

        public void OnCashButtonDown()
        {
            Singleton<AudioManager>.Instance.PlayButtonClick();
            Singleton<GameUIManager>.Instance.OpenStorePanel(StoreType.Item);
        }

        public void OnEnergyButtonDown()
        {
			Singleton<AudioManager>.Instance.PlayButtonClick();
			Singleton<GameUIManager>.Instance.OnOpenEnergyPanel ();
        }
        #endregion

        #region Refresh
	    void Refresh(object obj,EventArgs arg){
            UserCurrencyData temp = Singleton<UserDataManager>.Instance.UserCurrencyData;
            string coin_value = GetStringForCount((int)temp.Coin);
            string cash_value = GetStringForCount((int)temp.Cash);
			m_Coin1.text=coin_value;
			m_Coin2.text=coin_value;
			m_Cash1.text=cash_value;
			m_Cash2.text=cash_value;
		}

		void RefreshEnergy(){
			if (m_ShowEnergy) {
				int energy_value = (int)Singleton<UserDataManager>.Instance.UserCurrencyData.Energy;
				int max = Singleton<UserDataManager>.Instance.UserCurrencyData.GetMaxEnergy ();
				m_Energy.text = string.Format ("{0}/{1}", energy_value, max);
				// The recovery timer shows only below the cap: 4/5 shows it and 5/5 hides it.
				bool can_show = energy_value < max ? true : false;
				m_EnergyReplyObj.SetActive (can_show);
				if (can_show) {
					TimeSpan time_relpy = Singleton<EnergyManager>.Instance.LastOneEnergyTime;
					m_EnergyReplyTime.text = GameUtility.ShowTimeSpanString (time_relpy);
				}
			}
		}
        #endregion

        /// <summary>
        /// Shortens large counts with integer division. Above 99999999 it divides by 100000000 and
        /// adds 亿, so 123456789 becomes "1亿". Above 999999 it divides by 10000 and adds 万, so
        /// 5000000 becomes "500万". Anything up to 999999 is shown in full.
        /// </summary>
        string GetStringForCount(int count)
        {
            string result = string.Empty;
            if (count > 99999999)
            {
                count /= 100000000;
                result = string.Format("{0}亿", count);
            }
            else if (count > 999999)
            {
                count /= 10000;
                result = string.Format("{0}万", count);
            }
            else
            {
                result = count.ToString();
            }
            return result;
        }
	}
}
