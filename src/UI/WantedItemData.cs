/*
 * Holds one entry of a drag grid: the WantedData it shows, two flags chosen by whoever builds it,
 * and an optional click callback. OnClick passes the stored WantedData to that callback, so the
 * builder decides what a click on the entry does.
 */
using UnityEngine;
using PelviRio.UI;

namespace Garvibex.UI
{
    /** 
     * @brief 通缉项目Data
     */
    public class WantedItemData : IDragItemData
    {
        private WantedData m_Data;
        private bool m_HadBeat;
        private bool m_FirstBeat;
        /// <summary>
        /// Optional. When it is null, OnClick does nothing.
        /// </summary>
        private PelviRio.Callback<WantedData> m_Callback;
        public WantedItemData(WantedData data, bool hadbeat, bool firstbeat, PelviRio.Callback<WantedData> callback = null)
        {
            m_Data = data;
            m_HadBeat = hadbeat;
            m_FirstBeat = firstbeat;
            m_Callback = callback;
        }

        public WantedData Data
        {
            get
            {
                return m_Data;
            }
        }

        public bool HadBeat
        {
            get
            {
                return m_HadBeat;
            }
        }

        public bool FirstBeat
        {
            get
            {
                return m_FirstBeat;
            }
        }

        public void OnClick()
        {
            if (m_Callback != null)
            {
                m_Callback(m_Data);
            }
        }
    }
}
