/*
 * One tip-image row: an id, an image name, and a list of integers read from a single column by
 * CSVUtility.GetIntList.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    public class TipImageData : CSVData
    {
        private string                      m_ImageName = string.Empty;
        /// <summary>
        /// Null until ParseCSV runs, unlike the image name, which starts as an empty string.
        /// </summary>
        private List<int>                   m_ImagePos;

        public string ImageName { get { return m_ImageName; } }
        public List<int> ImagePos { get { return m_ImagePos; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_ImageName = CSVUtility.GetString;
            m_ImagePos = CSVUtility.GetIntList;

            return bResult;
        }
    }
}
