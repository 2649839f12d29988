/*
 * Holds one parsed block skill row as read-only properties; ParseCSV fills every field from the
 * row's columns in a fixed order, and the class offers nothing but reads of those results.
 */
using System.Collections.Generic;

namespace Garvibex
{
    /// <summary>
    /// One block skill row: what an enemy's board skill does. ToTargetArg2 is written w|h.
    /// </summary>
    public class BlockSkillData : CSVData
    {
        private BSType m_SkillType;
        /// <summary>
        /// List fields start empty, but ParseCSV replaces them with the lists CSVUtility returns.
        /// </summary>
        private List<int> m_ToType = new List<int>();
        private int m_ToBuffType;
        private FindBlockMethods m_ToTargetType;
        private int m_ToTargetArg0;
        /// <summary>
        /// Stays 0x0, equal to BlockSize.Default, unless the size column holds exactly two numbers.
        /// </summary>
        private BlockSize m_ToTargetArg2 = new BlockSize(0, 0);
        private int m_ToArg0;
        private int m_ToArg1;
        private PreferType m_PreferType;
        private List<int> m_PreferList = new List<int>();
        private bool m_ShouldFindAll;
        private List<Coordinate> m_Centers = new List<Coordinate>();
        private string m_FlyName = string.Empty;
        private string m_FlyEndEffect = string.Empty;
        private string m_ProfileName = string.Empty;
        private int m_LastRound;

        public BSType SkillType { get { return m_SkillType; } }
        public List<int> ToType { get { return m_ToType; } }
        public int ToBuffType { get { return m_ToBuffType; } }
        public FindBlockMethods ToTargetType { get { return m_ToTargetType; } }
        public int ToTargetArg0 { get { return m_ToTargetArg0; } }
        public BlockSize ToTargetArg2 { get { return m_ToTargetArg2; } }
        public int ToArg0 { get { return m_ToArg0; } }
        public int ToArg1 { get { return m_ToArg1; } }
        public PreferType PreferType { get { return m_PreferType; } }
        public List<int> PreferList { get { return m_PreferList; } }
        public bool ShouldFindAll { get { return m_ShouldFindAll; } }
        public List<Coordinate> Centers { get { return m_Centers; } }
        public string FlyName { get { return m_FlyName; } }
        public string FlyEndEffect { get { return m_FlyEndEffect; } }
        public string ProfileName { get { return m_ProfileName; } }
        public int LastRound { get { return m_LastRound; } }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ret = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            // Integer columns are cast straight to BSType, FindBlockMethods and PreferType here
            // and below, so any table number becomes the stored value.
            m_SkillType = (BSType)csv.GetInt;
            m_ToType = csv.GetIntList;
            m_ToBuffType = csv.GetInt;
            m_ToTargetType = (FindBlockMethods)csv.GetInt;
            m_ToTargetArg0 = csv.GetInt;
            // Example: "2|3" gives width 2 and height 3; one number or three leave 0x0, and the
            // column is consumed either way, so later columns stay aligned.
            List<int> size = csv.GetIntList;
            if (size.Count == 2)
            {
                m_ToTargetArg2 = new BlockSize(size[0], size[1]);
            }
            m_ToArg0 = csv.GetInt;
            m_ToArg1 = csv.GetInt;
            m_PreferType = (PreferType)csv.GetInt;
            m_PreferList = csv.GetIntList;
            m_ShouldFindAll = csv.GetBool;
            m_Centers = csv.GetCoordList;
            m_FlyName = csv.GetString;
            m_FlyEndEffect = csv.GetString;
            m_ProfileName = csv.GetString;
            m_LastRound = csv.GetInt;
            // Always returns true; no row is rejected here.
            return ret;
        }
    }
}
