/*
 * Wraps one gift box entry with the panel's click callback, which StorePanel uses to open the buy
 * panel.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreGiftBoxItemData : IDragItemData
    {
        private StoreGiftBoxData m_Data;
        private Callback<StoreGiftBoxData> m_Callback;

        public StoreGiftBoxItemData(StoreGiftBoxData data, Callback<StoreGiftBoxData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public StoreGiftBoxData Data
        { get { return m_Data; } }

        /// <summary>
        /// Without a callback the click does nothing.
        /// </summary>
        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_Data);
            }
        }
    }
}
