/*
 * Looks up high-level reward rows by LevelId. Each method scans the rows and stops at the first
 * one whose LevelId matches. GetAllRewardByLevel gathers the distinct item ids across all three
 * star tiers. GetRandomOne draws only from the first tier, and GetDataByLevel returns the row
 * itself.
 */
using System.Collections.Generic;

namespace Garvibex
{
    public class HighLevelRewardDataManager : GameDataBase<HighLevelRewardData>
    {
        private HighLevelRewardDataManager() { }
        private static HighLevelRewardDataManager m_Instance = new HighLevelRewardDataManager();

        /// <summary>
        /// Builds a list of item ids, each with count 0, in first-seen order: tier 1 items first,
        /// then ids new in tier 2, then ids new in tier 3. For example, tiers [5,6], [6,7] and [5]
        /// give items 5, 6, 7. The list is empty when no row has this level.
        /// </summary>
        public List<UserItemData> GetAllRewardByLevel(int levelid)
        {
            List<UserItemData> ret = new List<UserItemData>();
            foreach (var item in m_DataList)
            {
                HighLevelRewardData temp = (HighLevelRewardData)item.Value;
                if (temp.LevelId == levelid)
                {
                    for (int i = 0; i < temp.Star1Reward.Count; i++)
                    {
                        int itemid = temp.Star1Reward[i].ItemId;
                        // obj.ItemId is cast to int for the comparison, so an id already in the
                        // list is not added again.
                        if (!ret.Exists(obj => { return ((int)obj.ItemId == itemid) ? true : false; }))
                        {
                            ret.Add(new UserItemData(itemid, 0));
                        }
                    }
                    for (int i = 0; i < temp.Star2Reward.Count; i++)
                    {
                        int itemid = temp.Star2Reward[i].ItemId;
                        if (!ret.Exists(obj => { return ((int)obj.ItemId == itemid) ? true : false; }))
                        {
                            ret.Add(new UserItemData(itemid, 0));
                        }
                    }
                    for (int i = 0; i < temp.Star3Reward.Count; i++)
                    {
                        int itemid = temp.Star3Reward[i].ItemId;
                        if (!ret.Exists(obj => { return ((int)obj.ItemId == itemid) ? true : false; }))
                        {
                            ret.Add(new UserItemData(itemid, 0));
                        }
                    }
                    break;
                }
            }
            return ret;
        }

        public UserItemData GetRandomOne(int levelid)
        {
            UserItemData ret = null;
            foreach (var item in m_DataList)
            {
                HighLevelRewardData temp = (HighLevelRewardData)item.Value;
                if (temp.LevelId == levelid)
                {
                    // Only Star1Reward is drawn from, since the method takes no star count. Null
                    // is returned when no row has this level.
                    List<RandomReward> targetList = null;
                    targetList = temp.Star1Reward;
                    if (targetList != null)
                    {
                        ret = GameUtility.GetRandomItemInList(targetList);
                    }
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Same first-match scan as the methods above; returns null when no row has this LevelId.
        /// </summary>
        public HighLevelRewardData GetDataByLevel(int levelid)
        {
            HighLevelRewardData data = null;
            foreach (var item in m_DataList)
            {
                HighLevelRewardData temp = (HighLevelRewardData)item.Value;
                if (temp.LevelId == levelid)
                {
                    data = temp;
                    break;
                }
            }
            return data;
        }

        public static HighLevelRewardDataManager Instance
        {
            get
            {
                return m_Instance;
            }
        }
    }
}
