/*
 * Parses one block effect row from its columns in order, and lets a block take its own copy of
 * another row's values through CopyDataFrom.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    /// <summary>
    /// Effects played when a block is removed or explodes. Id 0 means no effect.
    /// Columns: Id, Description, EliNames, EliTime, ExplodeName, ExpTime.
    /// </summary>
    public class BlockEffectData : CSVData
    {
        string m_description;
        List<string> m_eliNames = new List<string>();
        float m_eliTime;
        string m_explodeName = string.Empty;
        float m_expTime;

        public List<string> EliNames
        {
            get { return m_eliNames; }
        }

        public float EliTime
        {
            get { return m_eliTime; }
        }

        public string ExplodeName
        {
            get { return m_explodeName; }
        }

        public float ExpTime
        {
            get { return m_expTime; }
        }

        /// <summary>
        /// Each csv getter consumes the next column, so reordering these reads shifts every later
        /// field; the method always returns true.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_description = csv.GetString;
            m_eliNames = csv.GetStringList;
            m_eliTime = csv.GetFloat;
            m_explodeName = csv.GetString;
            m_expTime = csv.GetFloat;
            return true;
        }

        public void CopyDataFrom(BlockEffectData data)
        {
            m_Id = data.Id;
            // A fresh list, so later edits to this copy's names leave the source row's list
            // unchanged.
            m_eliNames = new List<string>(data.EliNames);
            m_eliTime = data.EliTime;
            m_explodeName = data.ExplodeName;
            m_expTime = data.ExpTime;
        }
    }
}
