/*
 * Forwards UI drag and end-drag pointer deltas to the IDragPanel given to Init; before Init, or
 * after Init with null, events are ignored.
 */
using UnityEngine;
using UnityEngine.EventSystems;



public class DragPanel : MonoBehaviour, IEventSystemHandler, IDragHandler, IEndDragHandler
{

    private IDragPanel m_IDragPanelManager;

    public void Init(IDragPanel manager)
    {
        m_IDragPanelManager = manager;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (m_IDragPanelManager != null)
            m_IDragPanelManager.OnDrag(eventData.delta);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (m_IDragPanelManager != null)
            m_IDragPanelManager.OnDragEnd(eventData.delta);
    }

}
