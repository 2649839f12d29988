/*
 * Reports pointer press state to one callback: true on pointer down, false on pointer up, and
 * nothing when no callback is set. SetCallBack replaces any earlier callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using PelviRio;

public class PressButton : MonoBehaviour,IEventSystemHandler,IPointerDownHandler,IPointerUpHandler
{

    private Callback<bool> m_OnPressClick;
    public void SetCallBack(Callback<bool> onpress)
    {
        m_OnPressClick = onpress;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (m_OnPressClick != null)
        {
            m_OnPressClick(true);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (m_OnPressClick != null)
        {
            m_OnPressClick(false);
        }
    }
}
