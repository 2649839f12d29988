/*
 * Draws weighted random rewards from lottery tables and lists which items can be won.
 * LotteryDrawDataManager and SpeLotteryDataManager are singletons over LotteryDrawData rows and
 * run the same cumulative-weight draw over their own tables. The first also caches drawable item
 * ids grouped by required level.
 */
using System.Collections.Generic;
using PelviRio;

namespace Garvibex
{
    public class LotteryDrawDataManager : GameDataBase<LotteryDrawData>
    {
        Dictionary<int, List<int>> m_CanDrowItemList = new Dictionary<int, List<int>>();
        LotteryDrawDataManager() { }
        private static LotteryDrawDataManager m_Instance = new LotteryDrawDataManager();
        public static LotteryDrawDataManager Instance { get { return m_Instance; } }

        /// <summary>
        /// 计算概率是否中奖
        /// </summary>
        /// <returns></returns>
        public UserItemData RandomOne()
        {
            UserItemData ret = null;

            // Sums every row's RealPercent, draws a float in that range, then walks the rows
            // adding weights until the running sum reaches the draw. With weights 10, 30 and 60
            // and a draw of 35.2, the walk passes 10, stops at 40 and returns the second row's
            // item. Returns null if the walk ends without a hit, as on an empty table.
            int totalprecent = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LotteryDrawData data = (LotteryDrawData)item.Value;
                totalprecent += data.RealPercent;
            }

            float rand = MathUtility.GetFloatRandom(0, totalprecent);

            float CurSum = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LotteryDrawData data = (LotteryDrawData)item.Value;
                CurSum += data.RealPercent;

                if (rand <= CurSum)
                {
                    ret = new UserItemData(data.ItemId, data.Count);
                    break;
                }
            }
            return ret;
        }


        public Dictionary<int, List<int>> GetCanDrowItemList()
        {
            // Built only once, but an empty result is rebuilt on each call. Items missing from
            // ItemDataManager, or of type Piece, are skipped.
            if (m_CanDrowItemList.Count == 0)
            {
                foreach (KeyValuePair<int, CSVData> item in m_DataList)
                {
                    LotteryDrawData data = (LotteryDrawData)item.Value;
                    ItemData itemData = ItemDataManager.Instance.GetData(data.ItemId);
                    if (itemData != null && itemData.ItemType != ItemType.Piece)
                    {
                        // Only the first LevelPercent entry with a positive Percent decides the
                        // key, so each item is listed under at most one required level. Items with
                        // no positive entry are not listed.
                        List<LevelPercent> levelList = data.LevelPercent;
                        for (int i = 0; i < levelList.Count; ++i)
                        {
                            if (levelList[i].Percent > 0)
                            {
                                if (!m_CanDrowItemList.ContainsKey(levelList[i].LevelNeed))
                                {
                                    m_CanDrowItemList[levelList[i].LevelNeed] = new List<int>();
                                }
                                m_CanDrowItemList[levelList[i].LevelNeed].Add(data.ItemId);
                                break;
                            }
                        }
                    }
                }
            }
            return m_CanDrowItemList;
        }
    }

    /// <summary>
    /// 特殊道具
    /// </summary>
    public class SpeLotteryDataManager : GameDataBase<LotteryDrawData>
    {
        SpeLotteryDataManager() { }
        private static SpeLotteryDataManager m_Instance = new SpeLotteryDataManager();
        public static SpeLotteryDataManager Instance { get { return m_Instance; } }

        /// <summary>
        /// 计算概率是否中奖
        /// </summary>
        /// <returns></returns>
        public UserItemData RandomOne()
        {
            UserItemData ret = null;

            // Same cumulative draw as LotteryDrawDataManager.RandomOne, run over this manager's
            // own rows.
            int totalprecent = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LotteryDrawData data = (LotteryDrawData)item.Value;
                totalprecent += data.RealPercent;
            }

            float rand = MathUtility.GetFloatRandom(0, totalprecent);

            float CurSum = 0;
            foreach (KeyValuePair<int, CSVData> item in m_DataList)
            {
                LotteryDrawData data = (LotteryDrawData)item.Value;
                CurSum += data.RealPercent;

                if (rand <= CurSum)
                {
                    ret = new UserItemData(data.ItemId, data.Count);
                    break;
                }
            }
            return ret;
        }
    }
}
