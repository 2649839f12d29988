/*
 * Wraps one cash store entry with the callback StorePanel gives it, so that a click reports that
 * entry back to the panel.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreCashItemData : IDragItemData
    {
        private StoreCashData m_Data;
        private Callback<StoreCashData> m_Callback;

        public StoreCashItemData(StoreCashData data, Callback<StoreCashData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public StoreCashData Data
        { get { return m_Data; } }

        /// <summary>
        /// Nothing happens when no callback was given.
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
