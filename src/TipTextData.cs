/*
 * One tip-text row with an id and a text column. Text is empty rather than null before parsing,
 * and read-only afterwards.
 */
using UnityEngine;

namespace Garvibex
{
    public class TipTextData : CSVData
    {
        private string                      m_Text = string.Empty;

        public string Text { get { return m_Text; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_Text = CSVUtility.GetString;

            return bResult;
        }
    }
}
