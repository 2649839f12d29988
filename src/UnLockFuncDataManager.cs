/*
 * Singleton table of feature-unlock rows, searched by UnLockFuncType. A feature counts as unlocked
 * unless a row for its type needs a higher level index than the player's current one. The row
 * itself can also be fetched by type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garvibex
{
    /// <summary>
    /// 功能解锁 
    /// </summary>
    public class UnLockFuncDataManager : GameDataBase<UnLockFuncData>
    {
        #region singletion

        private static UnLockFuncDataManager m_Instance = new UnLockFuncDataManager();
        public static UnLockFuncDataManager Instance { get { return m_Instance; } }
        private UnLockFuncDataManager()
        { }

        #endregion

        #region 数据操作

        /// <summary>
        /// 功能解锁需要的等级
        /// </summary>
        /// <param name="type"></param>
        public int FuncUnLockNeedLevel(UnLockFuncType type)
        {
            int Result = 0;

            return Result;
        }
        /// <summary>
        /// 此功能是否解锁
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public bool IsFuncUnLock(UnLockFuncType type)
        {
            // Defaults to unlocked, so a type with no row is always reported as unlocked.
            bool Result = true;

            foreach (KeyValuePair<int, CSVData> KVP in m_DataList)
            {
                UnLockFuncData TempData = (UnLockFuncData)KVP.Value;
                if (TempData.UnLockFuncType == type)
                {
                    // Only the first row of the matching type is checked before the loop stops.
                    // E.g. with NeedLevelIndex 5, current level 4 is locked and level 5 is
                    // unlocked.
                    if (PelviRio.Singleton<UserDataManager>.Instance.UserLevelData.CurrentLevelIndex < TempData.NeedLevelIndex)
                    {
                        Result = false;
                    }
                    break;
                }
            }

            return Result;
        }
        /// <summary>
        /// 根据类型获取解锁的数据
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public UnLockFuncData FindDataByType(UnLockFuncType type)
        {
            // Returns the first row of the given type in enumeration order, or null when there is
            // none.
            UnLockFuncData Result = null;

            foreach(var Item in m_DataList)
            {
                UnLockFuncData TempData = (UnLockFuncData)Item.Value;
                if(TempData.UnLockFuncType == type)
                {
                    Result = TempData;
                    break;
                }
            }

            return Result;
        }
        #endregion
    }
}
