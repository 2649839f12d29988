using UnityEngine;

namespace Garvibex.Core
{
    /// <summary>
    /// The view of a special block buried under jam tiles: it is placed over the cells it covers.
    /// </summary>
    public class PuzzleSpecialBlock : MonoBehaviour
    {
        CoreSpecialBlock m_block;

        public CoreSpecialBlock Block
        {
            get { return m_block; }
        }

        public void Init(CoreSpecialBlock block)
        {
            m_block = block;
        }

        /// <summary>
        /// Centres the view on the covered cells and sizes it to span them.
        /// </summary>
        public void Place()
        {
            if (m_block == null || m_block.CoverCoords.Count == 0)
            {
                return;
            }

            Vector2 min = CoreUtility.CoordinateToPosition(m_block.CoverCoords[0]);
            Vector2 max = min;
            for (int i = 1; i < m_block.CoverCoords.Count; i++)
            {
                Vector2 p = CoreUtility.CoordinateToPosition(m_block.CoverCoords[i]);
                min = new Vector2(System.Math.Min(min.x, p.x), System.Math.Min(min.y, p.y));
                max = new Vector2(System.Math.Max(max.x, p.x), System.Math.Max(max.y, p.y));
            }

            transform.localPosition = ((Vector3)min + (Vector3)max) * 0.5f;
            transform.localScale = Vector3.one;

            RectTransform rect = GetComponent<RectTransform>();
            if (rect != null)
            {
                rect.sizeDelta = (max - min) + new Vector2(CoreDefine.BLOCKLENTH, CoreDefine.BLOCKLENTH);
            }
        }
    }
}
