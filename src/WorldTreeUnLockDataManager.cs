/*
 * Singleton table of planting-position unlock rows, keyed by position index. It tells whether a
 * position is open by comparing the player's current level index with the row's UnLockLevel, and
 * it can report that level.
 */
using UnityEngine;

namespace Garvibex
{
    public class WorldTreeUnLockDataManager : GameDataBase<WorldTreeUnLockData>
    {
        #region singletion

        private static WorldTreeUnLockDataManager m_Instance = new WorldTreeUnLockDataManager();
        public static WorldTreeUnLockDataManager Instance { get { return m_Instance; } }
        private WorldTreeUnLockDataManager()
        { }

        #endregion

        #region 数据操作

        /// <summary>
        /// 站位是否解锁
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public bool IsPlantPosUnLock(int index)
        {
            bool Result = false;

            // A missing row makes the position count as locked.
            WorldTreeUnLockData FindData = GetData(index);
            if(FindData!=null)
            {
                // Equal values count as unlocked: UnLockLevel 6 opens at current level 6.
                if(PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex >= FindData.UnLockLevel)
                {
                    Result = true;
                }
            }

            return Result;
        }
        /// <summary>
        /// 获取解锁位置需要的等级
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int GetPlantPosUnLockLevel(int index)
        {
            // Returns 0 for an index with no row. A row could also hold 0, so a result of 0 does
            // not prove the row exists.
            int Result = 0;

            WorldTreeUnLockData FindData = GetData(index);
            if(FindData!=null)
            {
                Result = FindData.UnLockLevel;
            }

            return Result;
        }

        #endregion
    }
}
