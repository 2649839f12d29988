/*
 * Animation settings for one UI panel, keyed by the panel's id. Parsing reads the id and four
 * durations from CSV. The animation names are derived rather than read: GameUtility builds the
 * open and close names from the id taken as a UIPanelType, and the no-alpha variants add a suffix.
 */
using UnityEngine;

namespace Garvibex
{
    public class UIAnimationData : CSVData
    {
        private string                      m_OpenAnimName;
        private string                      m_CloseAnimName;
        private float                       m_OpenTime;
        private float                       m_CloseTime;

        private string                      m_OpenNoAlphaAnimName;
        private string                      m_CloseNoAlphaAnimName;
        private float                       m_OpenNoAlphaTime;
        private float                       m_CloseNoAlphaTime;

        public string   OpenAnimName { get { return m_OpenAnimName; } }
        public string   CloseAnimName { get { return m_CloseAnimName; } }
        public float    OpenTime { get { return m_OpenTime; } }
        public float    CloseTime { get { return m_CloseTime; } }

        public string   OpenNoAlphaAnimName { get { return m_OpenNoAlphaAnimName; } }
        public string   CloseNoAlphaAnimName { get { return m_CloseNoAlphaAnimName; } }
        public float    OpenNoAlphaTime { get { return m_OpenNoAlphaTime; } }
        public float    CloseNoAlphaTime { get { return m_CloseNoAlphaTime; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            // The id doubles as a UIPanelType value, so row ids must match the panel enum for
            // these names to be right.
            m_OpenAnimName = GameUtility.GetPanelAnimName((UI.UIPanelType)m_Id,true);
            m_CloseAnimName = GameUtility.GetPanelAnimName((UI.UIPanelType)m_Id,false);
            m_OpenTime = CSVUtility.GetFloat;
            m_CloseTime = CSVUtility.GetFloat;

            // E.g. an open name of PanelOpen becomes PanelOpenNoAlpha. Only the two durations for
            // these variants come from the CSV.
            m_OpenNoAlphaAnimName = m_OpenAnimName + "NoAlpha";
            m_CloseNoAlphaAnimName = m_CloseAnimName + "NoAlpha";
            m_OpenNoAlphaTime = CSVUtility.GetFloat;
            m_CloseNoAlphaTime = CSVUtility.GetFloat;

            return bResult;
        }
    }
}
