/*
 * Shows local progress and currency next to server values so the player can pick a direction to
 * sync. Init fills both columns, labels the buttons with the Download and Upload strings, stores a
 * callback per button, and opens the panel. Button clicks only invoke the stored callbacks;
 * closing is separate, through Close.
 */
using UnityEngine;
using PelviRio;
using UnityEngine.UI;
using Garvibex.UI;

namespace Garvibex.UI
{
    public class SyncSocialPanel : UIPanelBase
    {
        public Text m_Content = null;
        public Text m_LocalLevel = null;
        public Text m_LocalCash = null;
        public Text m_LocalCoin = null;
        public Text m_WebLevel = null;
        public Text m_WebCash = null;
        public Text m_WebCoin = null;
        public Text m_Button1Text = null;
        public Text m_Button2Text = null;

        private Callback m_Button1CallBack = null;
        private Callback m_Button2CallBack = null;

        /// <summary>
        /// The signature takes coin before cash, and each value goes to its matching server label.
        /// </summary>
        public void Init(int serverprogress, int servercoin, int servercash, Callback callback1, Callback callback2)
        {
            m_LocalLevel.text = Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex.ToString();
            m_LocalCash.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Cash.ToString();
            m_LocalCoin.text = Singleton<UserDataManager>.Instance.UserCurrencyData.Coin.ToString();

            m_WebLevel.text = serverprogress.ToString();
            m_WebCoin.text = servercoin.ToString();
            m_WebCash.text = servercash.ToString();

            m_Button1Text.text = GameUtility.GetString(StringType.Download);
            m_Button2Text.text = GameUtility.GetString(StringType.Upload);

            m_Button1CallBack = callback1;
            m_Button2CallBack = callback2;

            ShowPanel(UIPanelType.None, true, false);
        }

        public void Close()
        {
            ClosePanel();
        }

        /// <summary>
        /// A click with no stored callback does nothing. The panel stays open either way.
        /// </summary>
        public void Button1Click()
        {
            if (m_Button1CallBack != null)
            {
                m_Button1CallBack();
            }
        }

        public void Button2Click()
        {
            if (m_Button2CallBack != null)
            {
                m_Button2CallBack();
            }
        }
    }
}
