/*
 * Wraps one coin pack with the callback StorePanel gives it. StoreCoinItem exposes this object so
 * the panel can match rows by pack id.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreCoinItemData : IDragItemData
    {
        private StoreCoinData m_Data;
        private Callback<StoreCoinData> m_Callback;

        public StoreCoinItemData(StoreCoinData data, Callback<StoreCoinData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public StoreCoinData Data
        { get { return m_Data; } }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_Data);
            }
        }
    }
}
