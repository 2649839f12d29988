using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace PelviRio.UI
{
    /// <summary>
    /// A scroll list: one row per data entry, laid out in a line (or in lines of m_LineCount)
    /// inside the ScrollRect's content. Rows are made from m_Item and kept in a pool when the
    /// data shrinks, so a later Validate reuses them.
    /// </summary>
    public class UGUI_Gird : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        public ScrollRect m_Scroll;
        public DragItem m_Item;
        public bool m_IsHorizontal = false;
        public Vector2 m_CellSize = new Vector2(100f, 100f);
        public int m_LineCount = 1;

        private List<IDragItemData> m_Datas = new List<IDragItemData>();
        private List<DragItem> m_Items = new List<DragItem>();
        private List<DragItem> m_Pool = new List<DragItem>();
        private Callback m_OnDragCallBack;

        public ScrollRect Scroll
        {
            get { return m_Scroll; }
        }

        public List<DragItem> Items
        {
            get { return m_Items; }
        }

        public int DataCount
        {
            get { return m_Datas.Count; }
        }

        public Vector3 ContentLocalPosition
        {
            get { return Content.localPosition; }
        }

        private RectTransform Content
        {
            get
            {
                if (m_Scroll.content == null)
                {
                    m_Scroll.content = m_Scroll.GetComponent<RectTransform>();
                }
                return m_Scroll.content;
            }
        }

        /// <summary>
        /// How far the content can scroll: its length beyond the view's.
        /// </summary>
        private float ScrollRange
        {
            get
            {
                RectTransform view = m_Scroll.GetComponent<RectTransform>();
                float viewsize = view == null ? 0f : (m_IsHorizontal ? view.sizeDelta.x : view.sizeDelta.y);
                float contentsize = m_IsHorizontal ? Content.sizeDelta.x : Content.sizeDelta.y;
                return Math.Max(0f, contentsize - viewsize);
            }
        }

        /// <summary>
        /// Scroll offset from the start: content moved left (horizontal) or up (vertical).
        /// </summary>
        private float Offset
        {
            get { return m_IsHorizontal ? -Content.anchoredPosition.x : Content.anchoredPosition.y; }
            set { Content.anchoredPosition = m_IsHorizontal ? new Vector2(-value, Content.anchoredPosition.y) : new Vector2(Content.anchoredPosition.x, value); }
        }

        public bool IsLeft
        {
            get { return Offset <= 0f; }
        }

        public bool IsRight
        {
            get { return Offset >= ScrollRange; }
        }

        public void AddData(IDragItemData data)
        {
            m_Datas.Add(data);
        }

        /// <summary>
        /// Forgets the data, the rows' too (each redraws at the next Validate); the rows stay until
        /// then or ClearItem.
        /// </summary>
        public void ClearData(bool resetContentPos)
        {
            m_Datas.Clear();
            m_Items.ForEach(item => item.ClearData());
            if (resetContentPos)
            {
                Offset = 0f;
            }
        }

        /// <summary>
        /// Puts every row back in the pool.
        /// </summary>
        public void ClearItem()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                Recycle(m_Items[i]);
            }
            m_Items.Clear();
        }

        /// <summary>
        /// Sorts the data by its IComparable order.
        /// </summary>
        public void SortData()
        {
            m_Datas.Sort((a, b) => ((IComparable)a).CompareTo(b));
        }

        /// <summary>
        /// Makes one row per data entry, in data order, and lays them out.
        /// </summary>
        public void Validate()
        {
            while (m_Items.Count > m_Datas.Count)
            {
                Recycle(m_Items[m_Items.Count - 1]);
                m_Items.RemoveAt(m_Items.Count - 1);
            }
            while (m_Items.Count < m_Datas.Count)
            {
                m_Items.Add(Spawn());
            }
            int line = Mathf.Max(1, m_LineCount);
            for (int i = 0; i < m_Items.Count; i++)
            {
                DragItem item = m_Items[i];
                item.name = m_Item.name + i;
                item.transform.SetSiblingIndex(i);
                float along = (i / line) * (m_IsHorizontal ? m_CellSize.x : m_CellSize.y);
                float across = (i % line) * (m_IsHorizontal ? m_CellSize.y : m_CellSize.x);
                item.transform.localPosition = m_IsHorizontal ? new Vector3(along, -across, 0f) : new Vector3(across, -along, 0f);
                item.InitItem(m_Datas[i]);
            }
            int lines = (m_Datas.Count + line - 1) / line;
            Content.sizeDelta = m_IsHorizontal ? new Vector2(lines * m_CellSize.x, Content.sizeDelta.y) : new Vector2(Content.sizeDelta.x, lines * m_CellSize.y);
            Offset = Mathf.Clamp(Offset, 0f, ScrollRange);
        }

        /// <summary>
        /// Scrolls so that the row of that data index comes first.
        /// </summary>
        public void SetStartIndex(int index)
        {
            int line = Mathf.Max(1, m_LineCount);
            Offset = Mathf.Clamp((index / line) * (m_IsHorizontal ? m_CellSize.x : m_CellSize.y), 0f, ScrollRange);
        }

        public void SetOnDargCallBack(Callback callback)
        {
            m_OnDragCallBack = callback;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Offset = Mathf.Clamp(Offset - (m_IsHorizontal ? eventData.delta.x : -eventData.delta.y), 0f, ScrollRange);
            if (m_OnDragCallBack != null)
            {
                m_OnDragCallBack();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        private DragItem Spawn()
        {
            DragItem item;
            if (m_Pool.Count > 0)
            {
                item = m_Pool[m_Pool.Count - 1];
                m_Pool.RemoveAt(m_Pool.Count - 1);
            }
            else
            {
                item = Instantiate(m_Item, Content);
            }
            item.gameObject.SetActive(true);
            return item;
        }

        private void Recycle(DragItem item)
        {
            item.ClearData();
            item.gameObject.SetActive(false);
            m_Pool.Add(item);
        }
    }
}
