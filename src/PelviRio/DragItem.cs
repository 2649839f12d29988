using UnityEngine;

namespace PelviRio.UI
{
    /// <summary>
    /// One row of a UGUI_Gird; the grid reuses rows and hands each one its data.
    /// </summary>
    public abstract class DragItem : MonoBehaviour
    {
        public virtual void InitItem(IDragItemData data)
        {
        }

        public virtual void Refresh()
        {
        }

        public virtual void ClearData()
        {
        }
    }
}
