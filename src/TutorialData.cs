/*
 * One tutorial trigger row: its start type, the level index it applies to, and a plot name built
 * from both. SetTutorialData lets code set up a row by hand with its own id and plot name.
 */
using System;
using UnityEngine;

namespace Garvibex
{
    public class TutorialData : CSVData
    {
        private TutorialStartType           m_StartType;
        private int                         m_LevelIndex;
        private string                      m_PlotName;

        public TutorialStartType StartType { get { return m_StartType; } }
        public int LevelIndex { get { return m_LevelIndex; } }
        public string PlotName { get { return m_PlotName; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool bResult = true;

            CSVUtility CSVUtility = new CSVUtility(ItemData);
            m_Id = CSVUtility.GetInt;
            m_StartType = (TutorialStartType)(CSVUtility.GetInt);
            m_LevelIndex = CSVUtility.GetInt;

            // E.g. StartBattle with level 3 gives Battle3Plot. A start type other than the three
            // handled here leaves m_PlotName unset.
            if(m_StartType == TutorialStartType.StartBattle)
            {
                m_PlotName = String.Format("Battle{0}Plot",m_LevelIndex);
            }
            else if(m_StartType == TutorialStartType.PassLevel)
            {
                m_PlotName = String.Format("Level{0}Plot",m_LevelIndex);
            }
            else if (m_StartType == TutorialStartType.ReceiveNewLevel)
            {
                m_PlotName = String.Format("ReachLevel{0}Plot",m_LevelIndex);
            }

            return bResult;
        }

        /// <summary>
        /// Overwrites only the id and the plot name; the start type and level keep their current
        /// values.
        /// </summary>
        public void SetTutorialData(int id, string plotname)
        {
            m_Id = id;
            m_PlotName = plotname;
        }
    }
}
