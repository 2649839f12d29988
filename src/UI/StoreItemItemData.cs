/*
 * Wraps one item store entry with its click callback. StoreItemItem compares the wrapped entry's
 * id and discount flag to decide whether to redraw.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class StoreItemItemData : IDragItemData
    {
        private StoreItemData m_Data;
        private Callback<StoreItemData> m_Callback;

        public StoreItemItemData(StoreItemData data, Callback<StoreItemData> callback)
        {
            m_Data = data;
            m_Callback = callback;
        }

        public StoreItemData Data
        { get { return m_Data; } }

        /// <summary>
        /// The callback is optional.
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
