/*
 * Binds a notice to the box it is listed in and to a click callback. NoticeItem reads both
 * properties to draw, and OnClick passes the notice and the click flag to the callback.
 */
using PelviRio;
using UnityEngine;
using UnityEngine.UI;
using PelviRio.UI;
using DG.Tweening;

namespace Garvibex.UI
{
    public class NoticeItemData : IDragItemData
    {
        private UserNoticeData m_Data;
        private Callback<UserNoticeData, bool> m_Callback;
        /// <summary>
        /// The box the row is shown in, which is separate from the notice's own type. NoticeItem
        /// shortens text only when this is SystemNotice.
        /// </summary>
        private NoticeType m_InNoticeBox;

        public NoticeItemData(UserNoticeData data, NoticeType boxtype, Callback<UserNoticeData, bool> callback)
        {
            m_Data = data;
            m_InNoticeBox = boxtype;
            m_Callback = callback;
        }

        public UserNoticeData Data
        { get { return m_Data; } }

        public NoticeType InNoticeBox
        { get { return m_InNoticeBox; } }

        public void OnClick(bool isok)
        {
            if (m_Callback != null)
            {
                m_Callback.Invoke(m_Data, isok);
            }
        }
    }
}
