/*
 * Defines rows of the high-level reward table and the reward entries inside them. A row reads id,
 * level id, icon name and three RandomReward lists, one per star tier, with GetListT turning each
 * list column into RandomReward objects. HighLevelRewardDataManager searches these rows by LevelId
 * rather than by row id.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class HighLevelRewardData : CSVData
    {
        private int m_LevelId;
        private string m_ShowIconName;
        private List<RandomReward> m_Star1Reward = new List<RandomReward>();
        private List<RandomReward> m_Star2Reward = new List<RandomReward>();
        private List<RandomReward> m_Star3Reward = new List<RandomReward>();
        public HighLevelRewardData()
        { }
        public int LevelId
        {
            get { return m_LevelId; }
        }
        public string ShowIconName
        {
            get { return m_ShowIconName; }
        }
        public List<RandomReward> Star1Reward
        {
            get { return m_Star1Reward; }
        }
        public List<RandomReward> Star2Reward
        {
            get { return m_Star2Reward; }
        }
        public List<RandomReward> Star3Reward
        {
            get { return m_Star3Reward; }
        }
        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_Id = csv.GetInt;
            m_LevelId = csv.GetInt;
            m_ShowIconName = csv.GetString;
            m_Star1Reward = csv.GetListT<RandomReward>();
            m_Star2Reward = csv.GetListT<RandomReward>();
            m_Star3Reward = csv.GetListT<RandomReward>();
            return ok;
        }
    }

    /// <summary>
    /// Also built by ItemData.GetRandomItem from an item's effect text. Lists of these are handed
    /// to GameUtility.GetRandomItemInList to draw one reward.
    /// </summary>
    public class RandomReward : CSVData
    {
        private int m_ItemId;
        private int m_Count;
        private int m_Percent;
        public RandomReward()
        { }
        public int ItemId
        {
            get { return m_ItemId; }
        }
        public int Count
        {
            get { return m_Count; }
        }
        public int Percent
        {
            get { return m_Percent; }
        }
        /// <summary>
        /// Reads item id, count and percent in that order, and leaves m_Id unset.
        /// </summary>
        public override bool ParseCSV(string[] ItemData)
        {
            bool ok = true;
            CSVUtility csv = new CSVUtility(ItemData);
            m_ItemId = csv.GetInt;
            m_Count = csv.GetInt;
            m_Percent = csv.GetInt;
            return ok;
        }
    }
}
