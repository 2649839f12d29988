using PelviRio;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Garvibex.PlotScene
{
    /// <summary>
    /// A tutorial plot on screen: it shows until the player taps it, then ends.
    /// </summary>
    public class PlotManager : MonoBehaviour, IPointerClickHandler
    {
        private Callback m_EndCallBack;

        public void StartPlot(Callback endCallBack)
        {
            m_EndCallBack = endCallBack;
            gameObject.SetActive(true);
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            gameObject.SetActive(false);
            Callback callback = m_EndCallBack;
            m_EndCallBack = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
