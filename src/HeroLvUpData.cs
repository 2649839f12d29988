/*
 * Holds one row of the hero level-up table. ParseCSV reads the columns in order: id, the BlockType
 * learned (stored from an int), cash cost, required level, and a list of float hours.
 * HeroLvUpDataManager finds rows by that BlockType.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class HeroLvUpData : CSVData
    {
        private BlockType m_LearnBlockType;
        private int m_NeedCash;
        private int m_NeedLevel;
        private List<float> m_NeedHour;

        public HeroLvUpData()
        { }

        public BlockType LearnBlockType
        {
            get { return m_LearnBlockType; }
        }

        public int NeedCash
        {
            get { return m_NeedCash; }
        }

        public int NeedLevel
        {
            get { return m_NeedLevel; }
        }

        public List<float> NeedHour
        {
            get { return m_NeedHour; }
        }

        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_LearnBlockType = (BlockType)csv.GetInt;
            m_NeedCash = csv.GetInt;
            m_NeedLevel = csv.GetInt;
            m_NeedHour = csv.GetFloatList;
            return ok;
        }
    }
}
