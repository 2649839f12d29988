/*
 * One text row: an id and a string column stored as EngStr, which stays empty until parsing.
 * TutorialPlotData looks these rows up by id for its PlotString.
 */
using UnityEngine;

namespace Garvibex
{
    public class StringData : CSVData
    {
        private string                      m_EngStr = string.Empty;

        public string               EngStr { get { return m_EngStr; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_EngStr = CSVUtility.GetString;

            return bResult;
        }
    }
}
