/*
 * Plays a tutorial plot: StartPlot loads the lines for m_PlotIndex and shows the first, each tap
 * shows the next, and the tap after the last hides the object and calls the end callback once.
 */
using System.Collections.Generic;
using PelviRio;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Garvibex.PlotScene
{
    /// <summary>
    /// A tutorial plot on screen: it shows its TutorialPlotData lines (those whose PlotIndex is
    /// m_PlotIndex) one a tap, and ends on the tap after the last.
    /// </summary>
    public class PlotManager : MonoBehaviour, IPointerClickHandler
    {
        public string m_PlotIndex;
        public Text m_NameText;
        public Text m_PlotText;
        private Callback m_EndCallBack;
        private List<TutorialPlotData> m_PlotList = new List<TutorialPlotData>();
        /// <summary>
        /// A list of 3 shows steps 0, 1, 2 and ends at step 3.
        /// </summary>
        private int m_PlotStep;

        public void StartPlot(Callback endCallBack)
        {
            m_EndCallBack = endCallBack;
            m_PlotList = TutorialPlotDataManager.Instance.GetPlotDataByIndex(m_PlotIndex);
            m_PlotStep = 0;
            gameObject.SetActive(true);
            ShowPlot();
        }

        private void ShowPlot()
        {
            // An empty list writes nothing and the first tap ends the plot.
            if (m_PlotStep < m_PlotList.Count)
            {
                m_NameText.text = m_PlotList[m_PlotStep].PlotName;
                m_PlotText.text = m_PlotList[m_PlotStep].PlotString;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            m_PlotStep++;
            if (m_PlotStep < m_PlotList.Count)
            {
                ShowPlot();
                return;
            }
            gameObject.SetActive(false);
            // The callback is cleared before it runs, so a StartPlot made from inside it keeps its
            // new callback.
            Callback callback = m_EndCallBack;
            m_EndCallBack = null;
            if (callback != null)
            {
                callback();
            }
        }
    }
}
