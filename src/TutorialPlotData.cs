/*
 * One step of a tutorial plot. PlotIndex groups the steps of the same tutorial, alongside image,
 * face and name strings. The step's text is resolved from the string table during parsing.
 */
using UnityEngine;

namespace Garvibex
{
    public class TutorialPlotData : CSVData
    {
        private string                      m_PlotIndex;
        private string                      m_PlotImage;
        private string                      m_PlotFace;
        private string                      m_PlotName;
        private string                      m_PlotString;

        public string PlotIndex
        {
            get
            {
                return m_PlotIndex;
            }
        }
        public string PlotImage
        {
            get
            {
                return m_PlotImage;
            }
        }
        public string PlotFace
        {
            get
            {
                return m_PlotFace;
            }
        }
        public string PlotName
        {
            get
            {
                return m_PlotName;
            }
        }
        public string PlotString
        {
            get
            {
                return m_PlotString;
            }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;            
            m_PlotIndex = CSVUtility.GetString;
            m_PlotImage = CSVUtility.GetString;
            m_PlotFace = CSVUtility.GetString;
            m_PlotName = CSVUtility.GetString;
            // The column holds a StringData id rather than text. The id is looked up in
            // StringDataManager and the EngStr found there is stored. This ties parsing to the
            // string table's rows at that moment, and the stored string is kept even if that table
            // changes later.
            m_PlotString = StringDataManager.Instance.GetSafeData(CSVUtility.GetInt).EngStr;

            return bResult;
        }
    }
}
